/*
 * Builds the popup's whole view in code. The page scales in and out from the center. Inside is a
 * padded grid with nineteen auto-height rows, held in a centered white stack within a scroll view.
 * Most rows are small stacks: a translated caption in the accent color above a bound value. Some
 * rows hide through bound flags, and row 12 puts a checkbox beside its caption.
 */
using Rg.Plugins.Popup.Enums;
using Xamarin.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Animations;

namespace LanleRa
{
    public partial class CalculateAnnualLeavePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Date rows show day/month/year, with two-digit day and month.
        /// </summary>
        private const string DateFormat = "{0:dd/MM/yyyy}";
        private const string PaymentDetailVisibilityPath = "ShowPaymentDetail";
        private const string LeaveExtensionVisibilityPath = "AllowsLeaveExtension";

        /// <summary>
        /// The nineteen row definitions match the row indexes 0 through 18 used below.
        /// </summary>
        private void InitializeComponent()
        {
            Animation = new ScaleAnimation
            {
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true,
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 0.8
            };

            var detailsGrid = new Grid { Padding = new Thickness(20) };
            for (int i = 0; i < 19; i++)
            {
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            detailsGrid.Children.Add(CreateDateRow(0, "StringLastWorkingDay", "LastWorkingDay"));
            detailsGrid.Children.Add(CreateDateRow(1, "LeaveStartsOn", "DateFrom"));
            detailsGrid.Children.Add(CreateDateRow(2, "LeaveEndsOn", "DateTo"));
            detailsGrid.Children.Add(CreateDateRow(3, "ResumptionDate", "ReturnDate"));
            detailsGrid.Children.Add(CreateDetailRow(4, "WeeklyHolidays", "TotalWeeklyHolidaysText"));
            detailsGrid.Children.Add(CreateDetailRow(5, "TotalOfficialHolidays", "TotalOfficialHolidaysText"));
            detailsGrid.Children.Add(CreateDetailRow(6, "NoOfPaidDays", "NetPaidDaysText"));
            detailsGrid.Children.Add(CreateDetailRow(7, "NoOfUnpaidDays", "UnpaidDaysText"));
            detailsGrid.Children.Add(CreateDetailRow(8, "StringEntitlement", "EntitlementText", "ShowFullYear"));
            detailsGrid.Children.Add(CreateDetailRow(9, "BalanceAsOfLeaveStart", "AnnualLeaveBalanceText"));
            detailsGrid.Children.Add(CreateDetailRow(10, "StringRemainingBalance", "RemainingBalanceText"));
            detailsGrid.Children.Add(CreateDetailRow(11, "BalanceAsOfLeaveEnd", "FullYearBalanceText", "ShowFullYearBalance"));

            var extensionGrid = new Grid { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(extensionGrid, 12);
            extensionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(LeaveExtensionVisibilityPath));
            extensionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) });
            extensionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var extensionCaption = CreateCaptionLabel("IsLeaveExtension");
            extensionCaption.VerticalOptions = LayoutOptions.CenterAndExpand;
            Grid.SetColumn(extensionCaption, 0);
            extensionGrid.Children.Add(extensionCaption);
            var extensionCheckbox = new Controls.Checkbox { WidthRequest = 25, HeightRequest = 25 };
            extensionCheckbox.SetBinding(Controls.Checkbox.CheckedProperty, new Binding("IsLeaveExtension"));
            Grid.SetColumn(extensionCheckbox, 1);
            extensionGrid.Children.Add(extensionCheckbox);
            detailsGrid.Children.Add(extensionGrid);

            var extensionNoRow = CreateDetailRow(13, "LeaveExtensionNo", "LeaveExtensionNo", LeaveExtensionVisibilityPath);
            extensionNoRow.Children[0].VerticalOptions = LayoutOptions.CenterAndExpand;
            detailsGrid.Children.Add(extensionNoRow);

            detailsGrid.Children.Add(CreateDetailRow(14, "TotalAdditions", "TotalAdditions", PaymentDetailVisibilityPath));
            detailsGrid.Children.Add(CreateDetailRow(15, "TotalDeductions", "TotalDeductions", PaymentDetailVisibilityPath));
            detailsGrid.Children.Add(CreateDetailRow(16, "LeaveAmount", "TotalLeaveAmount", PaymentDetailVisibilityPath));
            detailsGrid.Children.Add(CreateDetailRow(17, "TotalPaidAmount", "TotalPaidAmount", PaymentDetailVisibilityPath));

            var closeButton = new UXDivers.Artina.Shared.Button
            {
                Style = (Style)Application.Current.Resources["SaveButtonStyle"],
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(closeButton, 18);
            closeButton.SetBinding(Button.TextProperty, Translate("Close"));
            closeButton.SetBinding(VisualElement.WidthRequestProperty, ProvideBinding(new UXDivers.Artina.Shared.OnOrientationDouble
            {
                LandscapePhone = 200d,
                LandscapeTablet = 400d
            }));
            closeButton.SetBinding(View.HorizontalOptionsProperty, ProvideBinding(new UXDivers.Artina.Shared.OnOrientationLayoutOptions
            {
                PortraitPhone = LayoutOptions.Fill,
                LandscapePhone = LayoutOptions.Center,
                PortraitTablet = LayoutOptions.Fill,
                LandscapeTablet = LayoutOptions.Center
            }));
            closeButton.Clicked += OnCloseButtonClicked;
            detailsGrid.Children.Add(closeButton);

            var contentLayout = new StackLayout
            {
                Margin = new Thickness(12),
                Padding = new Thickness(24),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            contentLayout.Children.Add(detailsGrid);

            Content = new ScrollView { Content = contentLayout };
        }

        private static StackLayout CreateDateRow(int row, string captionKey, string datePath)
        {
            var caption = CreateCaptionLabel(captionKey);
            caption.VerticalTextAlignment = TextAlignment.Center;
            Grid.SetColumn(caption, 0);

            var value = new Label { VerticalTextAlignment = TextAlignment.Center };
            Grid.SetColumn(value, 1);
            // The format is applied to the bound value before it becomes label text.
            value.SetBinding(Label.TextProperty, new Binding(datePath, stringFormat: DateFormat));

            return CreateRowLayout(row, caption, value);
        }

        private static StackLayout CreateDetailRow(int row, string captionKey, string valuePath, string visibilityPath = null)
        {
            var value = new Label();
            value.SetBinding(Label.TextProperty, new Binding(valuePath));

            var layout = CreateRowLayout(row, CreateCaptionLabel(captionKey), value);
            // Rows with no visibility path stay visible whatever the binding context holds.
            if (visibilityPath != null)
            {
                layout.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityPath));
            }
            return layout;
        }

        private static StackLayout CreateRowLayout(int row, View caption, View value)
        {
            var layout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(layout, row);
            layout.Children.Add(caption);
            layout.Children.Add(value);
            return layout;
        }

        private static Label CreateCaptionLabel(string key)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, Translate(key));
            label.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            return label;
        }

        private static BindingBase Translate(string key)
        {
            return ProvideBinding(new UXDivers.Artina.Shared.TranslateExtension { Key = key });
        }

        private static BindingBase ProvideBinding(IMarkupExtension<Binding> extension)
        {
            // The extension builds its binding with no service provider given.
            return extension.ProvideValue(null);
        }
    }
}
