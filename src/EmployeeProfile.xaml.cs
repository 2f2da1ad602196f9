/*
 * Builds the employee profile page in code. The layout is a banner with a circular photo followed
 * by seventeen caption/value rows, all bound to an EmployeeProfileViewModel set as the binding
 * context. InitializeComponent fills grid row 0 with the banner and rows 1 to 17 with
 * CreateDetailRow, using Translate for localized captions. An activity indicator shows while
 * IsBusy is true.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    public partial class EmployeeProfile : ContentPage
    {
        private CircleImage picEmp;
        private CustomActivityIndicator Indicator;

        public EmployeeProfile()
        {
            InitializeComponent();
            // The bindings made in InitializeComponent resolve against this view model once it is
            // assigned.
            BindingContext = new EmployeeProfileViewModel();
        }

        public string _EmployeePhoto;
        public string EmployeePhoto
        {
            get { return _EmployeePhoto; }
            set
            {
                _EmployeePhoto = value;

            }
        }

        private void InitializeComponent()
        {
            SetBinding(TitleProperty, Translate("StringProfile"));
            SetDynamicResource(BackgroundColorProperty, "BasePageColor");

            var details = new Grid { Padding = new Thickness(20) };
            details.RowDefinitions.Add(new RowDefinition { Height = new GridLength(150) });
            for (int i = 0; i < 17; i++)
            {
                details.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            #region "Banner Image"
            var img = new Image { Source = (ImageSource)Application.Current.Resources["LoginBackgroundImagePhone"], IsOpaque = false, Aspect = Aspect.AspectFill, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            var grid = new Grid() { Padding = 0, BackgroundColor = Color.Black };
            Grid.SetRow(grid, 0);
            grid.Children.Add(img);

            picEmp = new CircleImage { WidthRequest = 120, HeightRequest = 120 };
            picEmp.SetValue(CircleImage.BorderColorProperty, Color.White);
            picEmp.SetBinding(Image.SourceProperty, "EmployeePhoto");

            var photoGrid = new Grid { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            photoGrid.Children.Add(picEmp);

            var photoStack = new StackLayout { VerticalOptions = LayoutOptions.Center, Orientation = StackOrientation.Vertical, Spacing = 5 };
            photoStack.Children.Add(photoGrid);
            grid.Children.Add(photoStack);

            details.Children.Add(grid);
            #endregion

            details.Children.Add(CreateDetailRow(1, null, Translate("EmployeeNo"), "EmployeeNo"));
            details.Children.Add(CreateDetailRow(2, null, Translate("FullName"), "FullName"));
            details.Children.Add(CreateDetailRow(3, "JobTitleVisible", Translate("JobTitle"), "JobTitle"));
            details.Children.Add(CreateDetailRow(4, "CompanyVisible", Translate("Company"), "Company"));
            details.Children.Add(CreateDetailRow(5, "LevelDesc01Visible", new Binding("LevelDesc01"), "OSDesc01"));
            details.Children.Add(CreateDetailRow(6, "LevelDesc02Visible", new Binding("LevelDesc02"), "OSDesc02"));
            details.Children.Add(CreateDetailRow(7, "ContractTypeVisible", Translate("ContractType"), "ContractType"));
            details.Children.Add(CreateDetailRow(8, "ContractStartDateVisible", Translate("ContractStartDate"), "ContractStartDate"));
            details.Children.Add(CreateDetailRow(9, "ContractEndDateVisible", Translate("ContractEndDate"), "ContractEndDate"));
            details.Children.Add(CreateDetailRow(10, "GradeVisible", Translate("Grade"), "Grade"));
            details.Children.Add(CreateDetailRow(11, "NationalityVisible", Translate("Nationality"), "Nationality"));
            details.Children.Add(CreateDetailRow(12, "LocationVisible", Translate("Location"), "Location"));
            details.Children.Add(CreateDetailRow(13, null, Translate("JoiningDate"), "JoiningDate"));
            details.Children.Add(CreateDetailRow(14, "EntitledLeaveVisible", Translate("EntitledLeave"), "EntitledLeave"));
            details.Children.Add(CreateDetailRow(15, null, Translate("AccumulatedBalance"), "AccumulatedBalance"));
            details.Children.Add(CreateDetailRow(16, null, Translate("ServiceYears"), "ServiceYears"));
            details.Children.Add(CreateDetailRow(17, "QualificationVisible", Translate("Qualification"), "Qualification"));

            var scroll = new ScrollView
            {
                Padding = (Thickness)Application.Current.Resources["MainWrapperPadding"],
                Content = details
            };

            Indicator = new CustomActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(Indicator, 0);
            Indicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var root = new Grid();
            root.Children.Add(scroll);
            root.Children.Add(Indicator);

            Content = root;
        }

        private static BindingBase Translate(string key)
        {
            // ProvideValue is called with no service provider, so the extension's Binding is
            // returned detached from any target.
            return ((IMarkupExtension<Binding>)new UXDivers.Artina.Shared.TranslateExtension { Key = key }).ProvideValue(null);
        }

        private static StackLayout CreateDetailRow(int row, string visibleBindingPath, BindingBase caption, string valuePath)
        {
            var stack = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(stack, row);
            // A null path leaves the row always visible. Otherwise the whole row hides when the
            // bound flag is false.
            if (visibleBindingPath != null)
            {
                stack.SetBinding(VisualElement.IsVisibleProperty, visibleBindingPath);
            }

            var rowGrid = new Grid();
            // Star widths split 2:3, so a 300-unit row gives 120 to the caption and 180 to the
            // value.
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var captionLabel = new Label { FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Start };
            Grid.SetColumn(captionLabel, 0);
            captionLabel.SetBinding(Label.TextProperty, caption);
            captionLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            rowGrid.Children.Add(captionLabel);

            var valueLabel = new Label { VerticalTextAlignment = TextAlignment.Start };
            Grid.SetColumn(valueLabel, 1);
            valueLabel.SetBinding(Label.TextProperty, valuePath);
            rowGrid.Children.Add(valueLabel);

            stack.Children.Add(rowGrid);
            return stack;
        }
    }
}
