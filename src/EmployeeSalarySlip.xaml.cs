/*
 * Builds a pay slip page entirely in code and binds its controls to an EmployeeSalarySlipViewModel
 * created in the constructor. A four-row grid holds a month picker, a search button bound to
 * SendRequestCommand, a result block whose visibility follows SalaryResult, and a notice whose
 * visibility follows NotPosted. The result block stacks detail rows above additions and deductions
 * lists, and CreateSlipSection gives each list a translated header and a total footer. An activity
 * indicator bound to IsBusy shares the root grid's single cell with the scroll view, so it is
 * drawn over the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Artina = UXDivers.Artina.Shared;

namespace LanleRa
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmployeeSalarySlip : ContentPage
	{
		private Artina.Button BtnSendRequest;
		private ListView SalaryAdditionsListView, SalaryDeductionsListView;
		private CustomActivityIndicator Indicator;

        public EmployeeSalarySlip()
		{
			InitializeComponent ();
			BindingContext = new EmployeeSalarySlipViewModel();
		}

		private void InitializeComponent()
		{
			SetBinding(TitleProperty, Translate("StringPaySlip"));
			SetDynamicResource(BackgroundColorProperty, "BasePageColor");

			var rootGrid = new Grid();
			var scrollView = new ScrollView
			{
				Padding = (Thickness)FindStaticResource("MainWrapperPadding")
			};

			var mainGrid = new Grid { Padding = new Thickness(20d) };
			for (int i = 0; i < 4; i++)
			{
				mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}

			// Month selection
			var monthLayout = new StackLayout { Padding = new Thickness(0d, 0d, 0d, 10d) };
			Grid.SetRow(monthLayout, 0);
			monthLayout.Children.Add(CreateCaptionLabel("SalaryMonth"));

			var monthPicker = new CustomDatePicker { VerticalOptions = LayoutOptions.EndAndExpand };
			monthPicker.SetValue(Artina.PickerProperties.HorizontalTextAlignmentProperty, TextAlignment.Start);
			monthPicker.SetBinding(DatePicker.DateProperty, "SalaryMonth");
			monthPicker.SetBinding(IsEnabledProperty, "IsEnabled");
			monthPicker.SetBinding(DatePicker.MinimumDateProperty, "MinimumDate");
			monthPicker.SetBinding(DatePicker.MaximumDateProperty, "MaximumDate");
			monthPicker.SetDynamicResource(DatePicker.TextColorProperty, "BaseTextColor");
			monthPicker.Format = "MM/yyyy";
			monthLayout.Children.Add(monthPicker);
			mainGrid.Children.Add(monthLayout);

			// Search button
			var buttonLayout = new StackLayout { Padding = new Thickness(0d, 0d, 0d, 10d) };
			Grid.SetRow(buttonLayout, 1);

			var sendRequestButton = new Artina.Button
			{
				HeightRequest = 40d,
				Style = (Style)FindStaticResource("PrimaryActionButtonStyle"),
				VerticalOptions = LayoutOptions.End
			};
			sendRequestButton.SetBinding(Button.TextProperty, Translate("Search"));
			sendRequestButton.SetBinding(WidthRequestProperty, ProvideBinding(new Artina.OnOrientationDouble
			{
				LandscapePhone = 200d,
				LandscapeTablet = 400d
			}));
			sendRequestButton.SetBinding(View.HorizontalOptionsProperty, ProvideBinding(new Artina.OnOrientationLayoutOptions
			{
				PortraitPhone = LayoutOptions.Fill,
				LandscapePhone = LayoutOptions.Start,
				PortraitTablet = LayoutOptions.Fill,
				LandscapeTablet = LayoutOptions.Start
			}));
			sendRequestButton.SetBinding(Button.CommandProperty, "SendRequestCommand");
			BtnSendRequest = sendRequestButton;
			buttonLayout.Children.Add(sendRequestButton);
			mainGrid.Children.Add(buttonLayout);

			// Salary slip result
			var resultLayout = new StackLayout();
			Grid.SetRow(resultLayout, 2);
			resultLayout.SetBinding(IsVisibleProperty, "SalaryResult");

			resultLayout.Children.Add(CreateDetailRow("BasicSalary", "BasicSalaryType"));
			resultLayout.Children.Add(CreateDetailRow("Allowance", "AllowancesSalaryType"));
			resultLayout.Children.Add(CreateDetailRow("DaysPaidInAdvance", "NoOfPaidDays"));
			resultLayout.Children.Add(CreateDetailRow("NoOfUnPaidLeaveDays", "NoOfUnpaidDays"));
			resultLayout.Children.Add(CreateDetailRow("NoOfWorkingDays", "WorkingUnSettledSalaryDays"));
			resultLayout.Children.Add(CreateDetailRow("AmountsPaidInAdvance", "AdvancedAmount"));
			resultLayout.Children.Add(CreateDetailRow("PaymentCurrency", "CurrencyDescription"));
			resultLayout.Children.Add(CreateDetailRow("NetSalary", "NetSalary"));
			resultLayout.Children.Add(CreateDetailRow("AccumlatedBalance", "LeaveBalanceAtMonthEnd"));
			resultLayout.Children.Add(CreateDetailRow("PassportExpiryDate", "PassportExpiryDate"));
			resultLayout.Children.Add(CreateDetailRow("ResidencyExpiryDate", "ResidencyExpiryDate"));

			// Additions
			var additionsListView = new ListView(ListViewCachingStrategy.RecycleElement);
			var additionsLayout = CreateSlipSection(additionsListView, new Thickness(0d, 0d, 0d, 10d),
				"SalarySlipAddition", "AdditionsSize", "PayElementsAndAdditions", "TotalAdditions", "TotalAdditions");
			var additionsTemplate = new DataTemplate();
			var additionsTemplateLoader = new AdditionItemTemplate
			{
				parentValues = new object[] { additionsTemplate, additionsListView, additionsLayout, resultLayout, mainGrid, scrollView, rootGrid, this },
				root = this
			};
			((IDataTemplate)additionsTemplate).LoadTemplate = additionsTemplateLoader.LoadDataTemplate;
			additionsListView.ItemTemplate = additionsTemplate;
			SalaryAdditionsListView = additionsListView;
			resultLayout.Children.Add(additionsLayout);

			// Deductions
			var deductionsListView = new ListView(ListViewCachingStrategy.RecycleElement);
			var deductionsLayout = CreateSlipSection(deductionsListView, new Thickness(0d),
				"SalarySlipDeduction", "DeductionSize", "TotalDeductions", "TotalDeductions", "TotalDeductions");
			var deductionsTemplate = new DataTemplate();
			var deductionsTemplateLoader = new DeductionItemTemplate
			{
				parentValues = new object[] { deductionsTemplate, deductionsListView, deductionsLayout, resultLayout, mainGrid, scrollView, rootGrid, this },
				root = this
			};
			((IDataTemplate)deductionsTemplate).LoadTemplate = deductionsTemplateLoader.LoadDataTemplate;
			deductionsListView.ItemTemplate = deductionsTemplate;
			SalaryDeductionsListView = deductionsListView;
			resultLayout.Children.Add(deductionsLayout);

			mainGrid.Children.Add(resultLayout);

			// Not posted notice
			var notPostedLayout = new StackLayout { Padding = new Thickness(0d, 0d, 0d, 10d) };
			Grid.SetRow(notPostedLayout, 3);
			notPostedLayout.SetBinding(IsVisibleProperty, "NotPosted");
			var notPostedLabel = new Label { VerticalTextAlignment = TextAlignment.Start };
			notPostedLabel.SetBinding(Label.TextProperty, Translate("SalaryNotPosted"));
			notPostedLayout.Children.Add(notPostedLabel);
			mainGrid.Children.Add(notPostedLayout);

			scrollView.Content = mainGrid;
			rootGrid.Children.Add(scrollView);

			var indicator = new CustomActivityIndicator();
			indicator.SetBinding(IsVisibleProperty, "IsBusy");
			indicator.HorizontalOptions = LayoutOptions.Center;
			indicator.VerticalOptions = LayoutOptions.CenterAndExpand;
			Indicator = indicator;
			rootGrid.Children.Add(indicator);

			Content = rootGrid;
		}

		/// <summary>
		/// Binds the list's items to itemsPath and its height to heightPath. The header puts the
		/// translated title above SalaryType and Amount captions, and the footer puts the
		/// translated totalKey beside the value at totalPath.
		/// </summary>
		private StackLayout CreateSlipSection(ListView listView, Thickness padding, string itemsPath, string heightPath,
			string titleKey, string totalKey, string totalPath)
		{
			var sectionLayout = new StackLayout { Padding = padding };

			listView.SetBinding(ListView.ItemsSourceProperty, itemsPath);
			// The list sits inside the page's ScrollView, so its height comes from the view model
			// value at heightPath, such as AdditionsSize, rather than from the list itself.
			listView.SetBinding(HeightRequestProperty, heightPath);
			// Uneven rows let each cell take the height of its own content.
			listView.HasUnevenRows = true;

			var headerLayout = new StackLayout { Padding = new Thickness(0d, 0d, 0d, 10d) };
			var titleLabel = new Label { VerticalTextAlignment = TextAlignment.Start };
			titleLabel.SetBinding(Label.TextProperty, Translate(titleKey));
			titleLabel.FontAttributes = FontAttributes.Bold;
			titleLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
			headerLayout.Children.Add(titleLabel);

			var headerGrid = CreateAmountGrid();
			var typeCaption = CreateCaptionLabel("SalaryType");
			Grid.SetColumn(typeCaption, 0);
			headerGrid.Children.Add(typeCaption);
			var amountCaption = CreateCaptionLabel("Amount");
			Grid.SetColumn(amountCaption, 1);
			headerGrid.Children.Add(amountCaption);
			headerLayout.Children.Add(headerGrid);
			listView.Header = headerLayout;

			var footerLayout = new StackLayout { Padding = new Thickness(0d, 10d, 0d, 0d) };
			var footerGrid = CreateAmountGrid();
			var totalCaption = new Label
			{
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Start
			};
			Grid.SetColumn(totalCaption, 0);
			totalCaption.SetBinding(Label.TextProperty, Translate(totalKey));
			// This caption uses fixed black, while the other captions take the AccentColor dynamic
			// resource.
			totalCaption.TextColor = Color.Black;
			footerGrid.Children.Add(totalCaption);
			var totalValue = CreateValueLabel(totalPath);
			Grid.SetColumn(totalValue, 1);
			footerGrid.Children.Add(totalValue);
			footerLayout.Children.Add(footerGrid);
			listView.Footer = footerLayout;

			sectionLayout.Children.Add(listView);
			return sectionLayout;
		}

		private static Grid CreateAmountGrid()
		{
			var grid = new Grid();
			// The two star columns split the width 7:3, so a 300-unit-wide grid gives 210 to the
			// name column and 90 to the amount column. Header, footer and item rows all use this
			// grid, so their columns line up.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
			return grid;
		}

		private static StackLayout CreateDetailRow(string captionKey, string valuePath)
		{
			var row = new StackLayout { Padding = new Thickness(0d, 0d, 0d, 10d) };
			row.Children.Add(CreateCaptionLabel(captionKey));
			row.Children.Add(CreateValueLabel(valuePath));
			return row;
		}

		private static Label CreateCaptionLabel(string key)
		{
			var label = new Label { VerticalTextAlignment = TextAlignment.Start };
			label.SetBinding(Label.TextProperty, Translate(key));
			label.SetDynamicResource(Label.TextColorProperty, "AccentColor");
			return label;
		}

		private static Label CreateValueLabel(string path)
		{
			var label = new Label { VerticalTextAlignment = TextAlignment.Start };
			label.SetBinding(Label.TextProperty, path);
			return label;
		}

		/// <summary>
		/// Turns a resource key into the binding that TranslateExtension produces, so translated
		/// text is applied through SetBinding like any other path.
		/// </summary>
		private static BindingBase Translate(string key)
		{
			return ProvideBinding(new Artina.TranslateExtension { Key = key });
		}

		private static BindingBase ProvideBinding(IMarkupExtension<Binding> extension)
		{
			return extension.ProvideValue(null);
		}

		/// <summary>
		/// Row template of the additions list: salary type and amount, in the header's 7:3 columns.
		/// </summary>
		private class AdditionItemTemplate
		{
			public object[] parentValues;
			public EmployeeSalarySlip root;

			/// <summary>
			/// The DataTemplate calls this each time the list needs a new cell. Each call builds a
			/// new grid whose labels bind to the item's TrxName and Amount.
			/// </summary>
			public object LoadDataTemplate()
			{
				var grid = CreateAmountGrid();
				grid.Children.Add(CreateValueLabel("TrxName"), 0, 0);
				grid.Children.Add(CreateValueLabel("Amount"), 1, 0);
				return new ViewCell { View = grid };
			}
		}

		/// <summary>
		/// The deductions list rows look like the additions rows.
		/// </summary>
		private sealed class DeductionItemTemplate : AdditionItemTemplate
		{
		}

		private static object FindStaticResource(string key)
		{
			// Looks the key up directly in the application-wide resource dictionary. A key that is
			// missing there makes the indexer throw.
			return Application.Current.Resources[key];
		}
	}
}
