/*
 * Builds the time attendance page in code instead of XAML: a date range, a search button, and two
 * period lists with summary footers, stacked in a scroll view with a busy indicator laid over it.
 * Captions come from translate bindings and colours from dynamic resources, so the colours follow
 * later changes to those resources. Every value and command is bound to paths on the binding
 * context. InitializeLayout must run before the stored control fields are used, since they stay
 * null until its last steps.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    public partial class EmployeeAttendance : ContentPage
    {
        /// <summary>
        /// Kept so the rest of the class can reach the built controls; they are assigned only at
        /// the end of InitializeLayout.
        /// </summary>
        private UXDivers.Artina.Shared.Button BtnSendRequest;
        private ListView FirstPeriodListView, SecondPeriodListView;
        private CustomActivityIndicator Indicator;

        private void InitializeLayout()
        {
            SetBinding(TitleProperty, Translate("StringTimeAttendance"));
            // Looked up by key at run time and updated if BasePageColor is replaced; a missing key
            // leaves the default colour.
            SetDynamicResource(BackgroundColorProperty, "BasePageColor");

            var dateFromLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            dateFromLayout.Children.Add(CreateCaptionLabel("StringDateFrom"));
            dateFromLayout.Children.Add(CreateDatePicker("DateFrom", "MinimumDate"));

            var dateToLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            // The end date shows only while ToDateControl is true.
            dateToLayout.SetBinding(IsVisibleProperty, "ToDateControl");
            dateToLayout.Children.Add(CreateCaptionLabel("StringDateTo"));
            // The end picker's minimum is bound to DateFrom, so moving the start date forward also
            // moves the earliest end date a user can pick.
            dateToLayout.Children.Add(CreateDatePicker("DateTo", "DateFrom"));

            // The style is read once from the application resources here, and a missing
            // PrimaryActionButtonStyle key throws while the page is built.
            var sendButton = new UXDivers.Artina.Shared.Button
            {
                HeightRequest = 40,
                Style = (Style)Application.Current.Resources["PrimaryActionButtonStyle"],
                VerticalOptions = LayoutOptions.End
            };
            sendButton.SetBinding(Xamarin.Forms.Button.TextProperty, Translate("Search"));
            // Only landscape widths are given, 200 on phones and 400 on tablets; in portrait the
            // horizontal options below make the button fill the row.
            sendButton.SetBinding(WidthRequestProperty, ProvideBinding(new UXDivers.Artina.Shared.OnOrientationDouble
            {
                LandscapePhone = 200d,
                LandscapeTablet = 400d
            }));
            sendButton.SetBinding(View.HorizontalOptionsProperty, ProvideBinding(new UXDivers.Artina.Shared.OnOrientationLayoutOptions
            {
                PortraitPhone = LayoutOptions.Fill,
                LandscapePhone = LayoutOptions.Start,
                PortraitTablet = LayoutOptions.Fill,
                LandscapeTablet = LayoutOptions.Start
            }));
            // Though captioned Search, the button runs the binding context's SendRequestCommand.
            sendButton.SetBinding(Xamarin.Forms.Button.CommandProperty, "SendRequestCommand");

            var buttonLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            buttonLayout.Children.Add(sendButton);

            // Each period list gets its own row template and the paths of its three totals, while
            // both lists share one selection handler.
            var firstPeriodListView = CreatePeriodListView("FirstPeriod", LoadFirstPeriodItem, "TotalAbsent01", "TotalLateIn01", "TotalPermission01");
            firstPeriodListView.ItemSelected += Handle_ItemSelected;
            var firstPeriodLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            // The first period shows only when Successful is true, the second only when is2Periods
            // is true.
            firstPeriodLayout.SetBinding(IsVisibleProperty, "Successful");
            firstPeriodLayout.Children.Add(firstPeriodListView);

            var secondPeriodListView = CreatePeriodListView("SecondPeriod", LoadSecondPeriodItem, "TotalAbsent02", "TotalLateIn02", "TotalPermission02");
            secondPeriodListView.ItemSelected += Handle_ItemSelected;
            var secondPeriodLayout = new StackLayout();
            secondPeriodLayout.SetBinding(IsVisibleProperty, "is2Periods");
            secondPeriodLayout.Children.Add(secondPeriodListView);

            var form = new Grid
            {
                Padding = new Thickness(20),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            form.Children.Add(dateFromLayout, 0, 0);
            form.Children.Add(dateToLayout, 0, 1);
            form.Children.Add(buttonLayout, 0, 2);
            form.Children.Add(firstPeriodLayout, 0, 3);
            form.Children.Add(secondPeriodLayout, 0, 4);

            // MainWrapperPadding is read once and cast to Thickness, so a resource of another type
            // fails the cast.
            var scrollView = new ScrollView
            {
                Padding = (Thickness)Application.Current.Resources["MainWrapperPadding"],
                Content = form
            };

            var indicator = new CustomActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            indicator.SetBinding(IsVisibleProperty, "IsBusy");

            // The scroll view and the indicator share the single cell; the indicator, added last,
            // draws over the form while IsBusy is true.
            var root = new Grid();
            root.Children.Add(scrollView);
            root.Children.Add(indicator);

            // The fields are set only after the whole tree is built.
            BtnSendRequest = sendButton;
            FirstPeriodListView = firstPeriodListView;
            SecondPeriodListView = secondPeriodListView;
            Indicator = indicator;

            Content = root;
        }

        /// <summary>
        /// First period rows come from AttendanceItemTemplate (Time01 fields), second period rows
        /// from the XAML's LoadDataTemplate resource (Time02 fields).
        /// </summary>
        private object LoadFirstPeriodItem()
        {
            return new AttendanceItemTemplate().LoadDataTemplate();
        }

        private object LoadSecondPeriodItem()
        {
            // Looked up by key on each call, so the page resources must hold LoadDataTemplate or
            // the lookup throws; CreateContent builds a fresh view for each row.
            return ((DataTemplate)Resources["LoadDataTemplate"]).CreateContent();
        }

        private static BindingBase Translate(string key)
        {
            return ProvideBinding(new UXDivers.Artina.Shared.TranslateExtension { Key = key });
        }

        /// <summary>
        /// Turns a markup extension into a binding outside XAML; it is given no service provider,
        /// as none exists here.
        /// </summary>
        private static BindingBase ProvideBinding(IMarkupExtension<Binding> extension)
        {
            return extension.ProvideValue(null);
        }

        private static Label CreateCaptionLabel(string key)
        {
            var label = new Label { VerticalTextAlignment = TextAlignment.Center };
            label.SetBinding(Label.TextProperty, Translate(key));
            label.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            return label;
        }

        /// <summary>
        /// Shared by both dates: the picker shows two-digit day and month and a four-digit year,
        /// separated by slashes. It is enabled only while IsEnabled is true, and its maximum always
        /// comes from MaximumDate.
        /// </summary>
        private static CustomDatePicker CreateDatePicker(string datePath, string minimumDatePath)
        {
            var picker = new CustomDatePicker
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                Format = "dd/MM/yyyy"
            };
            picker.SetValue(UXDivers.Artina.Shared.PickerProperties.HorizontalTextAlignmentProperty, TextAlignment.Center);
            picker.SetBinding(DatePicker.DateProperty, datePath);
            picker.SetBinding(IsEnabledProperty, "IsEnabled");
            // The minimum comes from the given path: MinimumDate for the start picker, DateFrom
            // for the end picker.
            picker.SetBinding(DatePicker.MinimumDateProperty, minimumDatePath);
            picker.SetBinding(DatePicker.MaximumDateProperty, "MaximumDate");
            picker.SetDynamicResource(DatePicker.TextColorProperty, "BaseTextColor");
            return picker;
        }

        /// <summary>
        /// Builds one period list with a bold translated header, rows from loadItem, and a footer
        /// holding a Summary caption over three rows for absent days, late time and permission
        /// time, each bound to the given paths.
        /// </summary>
        private static ListView CreatePeriodListView(string headerKey, Func<object> loadItem, string absentPath, string latePath, string permissionPath)
        {
            var headerLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold
            };
            headerLabel.SetBinding(Label.TextProperty, Translate(headerKey));
            headerLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            var header = new StackLayout();
            header.Children.Add(headerLabel);

            var summaryLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            summaryLabel.SetBinding(Label.TextProperty, Translate("Summary"));
            var summaryLayout = new StackLayout
            {
                Padding = new Thickness(0, 10, 0, 10),
                Margin = new Thickness(0)
            };
            summaryLayout.Children.Add(summaryLabel);

            var footer = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            footer.Children.Add(summaryLayout);
            footer.Children.Add(CreateSummaryRow("NoOfDaysAbsent", absentPath, null));
            footer.Children.Add(CreateSummaryRow("TotalLates", latePath, "{0:HH:mm}"));
            footer.Children.Add(CreateSummaryRow("TotalPermissions", permissionPath, "{0:HH:mm}"));

            // RecycleElement reuses row views as the list scrolls, and loadItem is called whenever
            // a new row view is needed; HasUnevenRows lets each row take its own height.
            var listView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HasUnevenRows = true,
                Header = header,
                Footer = footer,
                ItemTemplate = new DataTemplate(loadItem)
            };
            // The list's height and its items both come from the binding context, through
            // AttendanceSize and Period.
            listView.SetBinding(HeightRequestProperty, "AttendanceSize");
            listView.SetBinding(ListView.ItemsSourceProperty, "Period");
            return listView;
        }

        /// <summary>
        /// Builds a two-column row in which the caption takes 7 of 10 star units (70% of the width)
        /// and the value the remaining 30%.
        /// </summary>
        private static Grid CreateSummaryRow(string captionKey, string valuePath, string stringFormat)
        {
            var row = new Grid
            {
                Margin = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
                }
            };

            var caption = new Label
            {
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Start
            };
            caption.SetBinding(Label.TextProperty, Translate(captionKey));
            row.Children.Add(caption, 0, 0);

            var value = new Label { VerticalTextAlignment = TextAlignment.Start };
            // With a null format the value shows as is; HH:mm shows 24-hour hours and minutes, so
            // fourteen hours and five minutes reads 14:05.
            value.SetBinding(Label.TextProperty, new Binding(valuePath, stringFormat: stringFormat));
            row.Children.Add(value, 1, 0);

            return row;
        }
    }
}
