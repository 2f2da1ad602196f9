/*
 * Builds the official duty request form in code as a scrolling grid of bound pickers, date and
 * time fields, attachments, comments and workflow controls, with a busy indicator over it.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Artina = UXDivers.Artina.Shared;

namespace LanleRa
{
    public partial class OfficialDutyRequest : ContentPage
    {
        private ListView attachmentList;
        private CustomActivityIndicator Indicator;

        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<Binding>)new Artina.TranslateExtension { Key = key }).ProvideValue(null);
        }

        /// <summary>
        /// Page resources take precedence; otherwise the key is read from application resources.
        /// </summary>
        private object GetStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            SetBinding(Page.TitleProperty, Translate("OfficialDutyRequestString"));
            SetDynamicResource(VisualElement.BackgroundColorProperty, "BasePageColor");

            var rootGrid = new Grid();

            var scrollView = new ScrollView();
            scrollView.Padding = (Thickness)GetStaticResource("MainWrapperPadding");

            var formGrid = new Grid { Padding = new Thickness(20) };
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(110) });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Official duty type
            var typeLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(typeLayout, 0);
            var typeLabel = new Label();
            typeLabel.SetBinding(Label.TextProperty, Translate("StringOfficialDutyType"));
            typeLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            typeLayout.Children.Add(typeLabel);
            var typePicker = new CustomPicker();
            typePicker.SetBinding(Picker.TitleProperty, Translate("StringOfficialDutyType"));
            typePicker.SetValue(Artina.PickerProperties.HorizontalTextAlignmentProperty, TextAlignment.Center);
            typePicker.SetDynamicResource(Picker.TextColorProperty, "BaseTextColor");
            typePicker.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            typePicker.SetBinding(Picker.ItemsSourceProperty, "PermissionTypeName");
            typePicker.SetBinding(Picker.SelectedIndexProperty, "PermissionTypeIndex");
            typeLayout.Children.Add(typePicker);
            formGrid.Children.Add(typeLayout);

            // Official duty reason
            var reasonLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(reasonLayout, 1);
            var reasonLabel = new Label();
            reasonLabel.SetBinding(Label.TextProperty, Translate("StringOfficialDutyReason"));
            reasonLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            reasonLayout.Children.Add(reasonLabel);
            var reasonPicker = new CustomPicker();
            reasonPicker.SetBinding(Picker.TitleProperty, Translate("StringOfficialDutyReason"));
            reasonPicker.SetValue(Artina.PickerProperties.HorizontalTextAlignmentProperty, TextAlignment.Center);
            reasonPicker.SetDynamicResource(Picker.TextColorProperty, "BaseTextColor");
            reasonPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            reasonPicker.SetBinding(Picker.ItemsSourceProperty, "ReasonTypeName");
            reasonPicker.SetBinding(Picker.SelectedIndexProperty, "ReasonIDIndex");
            reasonLayout.Children.Add(reasonPicker);
            formGrid.Children.Add(reasonLayout);

            // Date from
            var dateFromLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(dateFromLayout, 2);
            var dateFromLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            dateFromLabel.SetBinding(Label.TextProperty, Translate("StringDateFrom"));
            dateFromLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            dateFromLayout.Children.Add(dateFromLabel);
            var dateFromPicker = new CustomDatePicker { VerticalOptions = LayoutOptions.EndAndExpand };
            dateFromPicker.SetValue(Artina.PickerProperties.HorizontalTextAlignmentProperty, TextAlignment.Center);
            dateFromPicker.SetBinding(DatePicker.DateProperty, "PermissionDate");
            dateFromPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            dateFromPicker.SetBinding(DatePicker.MinimumDateProperty, "MinimumDate");
            dateFromPicker.SetBinding(DatePicker.MaximumDateProperty, "MaximumDate");
            dateFromPicker.SetDynamicResource(DatePicker.TextColorProperty, "BaseTextColor");
            dateFromPicker.Format = "dd/MM/yyyy";
            dateFromLayout.Children.Add(dateFromPicker);
            formGrid.Children.Add(dateFromLayout);

            // Date to
            var dateToLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(dateToLayout, 3);
            var dateToLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            dateToLabel.SetBinding(Label.TextProperty, Translate("StringDateTo"));
            dateToLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            dateToLayout.Children.Add(dateToLabel);
            var dateToPicker = new CustomDatePicker { VerticalOptions = LayoutOptions.EndAndExpand };
            dateToPicker.SetValue(Artina.PickerProperties.HorizontalTextAlignmentProperty, TextAlignment.Center);
            dateToPicker.SetBinding(DatePicker.DateProperty, "PermissionDateTo");
            dateToPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            dateToPicker.SetBinding(DatePicker.MinimumDateProperty, "MinimumDate");
            dateToPicker.SetBinding(DatePicker.MaximumDateProperty, "MaximumDate");
            dateToPicker.SetDynamicResource(DatePicker.TextColorProperty, "BaseTextColor");
            dateToPicker.Format = "dd/MM/yyyy";
            dateToLayout.Children.Add(dateToPicker);
            formGrid.Children.Add(dateToLayout);

            // Duration
            var durationLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(durationLayout, 4);
            var durationLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            durationLabel.SetBinding(Label.TextProperty, Translate("StringOfficialDutyDuration"));
            durationLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            durationLayout.Children.Add(durationLabel);

            var durationGrid = new Grid();
            durationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            durationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            durationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            durationGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var timeFromLabel = new Label { Margin = new Thickness(0, 0, 0, 3) };
            Grid.SetColumn(timeFromLabel, 0);
            timeFromLabel.SetBinding(Label.TextProperty, Translate("StringFrom"));
            timeFromLabel.VerticalOptions = LayoutOptions.EndAndExpand;
            durationGrid.Children.Add(timeFromLabel);

            var timeFromPicker = new TimePicker();
            Grid.SetColumn(timeFromPicker, 1);
            timeFromPicker.Format = "HH:mm";
            timeFromPicker.SetBinding(TimePicker.TimeProperty, "TimeFrom", BindingMode.TwoWay);
            timeFromPicker.VerticalOptions = LayoutOptions.EndAndExpand;
            timeFromPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            timeFromPicker.SetDynamicResource(TimePicker.TextColorProperty, "BaseTextColor");
            timeFromPicker.SetValue(Artina.PickerProperties.HorizontalTextAlignmentProperty, TextAlignment.Center);
            durationGrid.Children.Add(timeFromPicker);

            var timeToLabel = new Label { Margin = new Thickness(0, 0, 0, 3) };
            Grid.SetColumn(timeToLabel, 2);
            timeToLabel.SetBinding(Label.TextProperty, Translate("StringTo"));
            timeToLabel.VerticalOptions = LayoutOptions.EndAndExpand;
            durationGrid.Children.Add(timeToLabel);

            var timeToPicker = new TimePicker();
            Grid.SetColumn(timeToPicker, 3);
            timeToPicker.Format = "HH:mm";
            timeToPicker.SetBinding(TimePicker.TimeProperty, "TimeTo", BindingMode.TwoWay);
            timeToPicker.VerticalOptions = LayoutOptions.EndAndExpand;
            timeToPicker.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            timeToPicker.SetDynamicResource(TimePicker.TextColorProperty, "BaseTextColor");
            timeToPicker.SetValue(Artina.PickerProperties.HorizontalTextAlignmentProperty, TextAlignment.Center);
            durationGrid.Children.Add(timeToPicker);

            durationLayout.Children.Add(durationGrid);
            formGrid.Children.Add(durationLayout);

            // Attachments
            var attachmentsLayout = new StackLayout();
            Grid.SetRow(attachmentsLayout, 5);
            attachmentsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsEnabled");

            var attachmentsHeader = new Grid();
            attachmentsHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            attachmentsHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var attachmentsLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            Grid.SetColumn(attachmentsLabel, 0);
            attachmentsLabel.SetBinding(Label.TextProperty, Translate("StringAttachments"));
            attachmentsLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            attachmentsHeader.Children.Add(attachmentsLabel);

            var attachButton = new Artina.Button();
            Grid.SetColumn(attachButton, 1);
            attachButton.Style = (Style)GetStaticResource("SecondaryActionButtonStyle");
            attachButton.VerticalOptions = LayoutOptions.End;
            attachButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            attachButton.SetBinding(Button.TextProperty, Translate("StringSelect"));
            var buttonWidth = new Artina.OnOrientationDouble
            {
                LandscapePhone = 200d,
                LandscapeTablet = 400d
            };
            attachButton.SetBinding(VisualElement.WidthRequestProperty, ((IMarkupExtension<Binding>)buttonWidth).ProvideValue(null));
            var buttonHorizontalOptions = new Artina.OnOrientationLayoutOptions
            {
                PortraitPhone = LayoutOptions.Fill,
                LandscapePhone = LayoutOptions.Center,
                PortraitTablet = LayoutOptions.Fill,
                LandscapeTablet = LayoutOptions.Center
            };
            attachButton.SetBinding(View.HorizontalOptionsProperty, ((IMarkupExtension<Binding>)buttonHorizontalOptions).ProvideValue(null));
            attachButton.Clicked += OnCameraButtonClicked;
            attachmentsHeader.Children.Add(attachButton);
            attachmentsLayout.Children.Add(attachmentsHeader);

            var attachmentListLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            attachmentList = new ListView { HasUnevenRows = true };
            attachmentList.SetBinding(VisualElement.IsVisibleProperty, "IsEnabled");
            var templateLoader = new AttachmentItemTemplate { root = this };
            var attachmentTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[]
            {
                attachmentTemplate, attachmentList, attachmentListLayout, attachmentsLayout, formGrid, scrollView, rootGrid, this
            };
            attachmentList.ItemTemplate = attachmentTemplate;
            attachmentListLayout.Children.Add(attachmentList);
            attachmentsLayout.Children.Add(attachmentListLayout);
            formGrid.Children.Add(attachmentsLayout);

            // Comments
            var commentsLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(commentsLayout, 6);
            var commentsLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            Grid.SetColumn(commentsLabel, 0);
            commentsLabel.SetBinding(Label.TextProperty, Translate("StringComments"));
            commentsLabel.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            commentsLayout.Children.Add(commentsLabel);
            var commentsEntry = new CustomEntry();
            commentsEntry.SetBinding(Entry.PlaceholderProperty, Translate("StringComments"));
            commentsEntry.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            commentsEntry.VerticalOptions = LayoutOptions.FillAndExpand;
            commentsEntry.SetBinding(Entry.TextProperty, "Remarks");
            commentsEntry.HeightRequest = 80d;
            commentsEntry.Style = (Style)GetStaticResource("ArtinaEntryStyle");
            commentsLayout.Children.Add(commentsEntry);
            formGrid.Children.Add(commentsLayout);

            // Validation message
            var validationLayout = new StackLayout();
            Grid.SetRow(validationLayout, 7);
            validationLayout.SetBinding(VisualElement.IsVisibleProperty, "IsNotValid");
            validationLayout.Padding = new Thickness(0, 0, 0, 10);
            var validationLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Red
            };
            validationLabel.SetBinding(Label.TextProperty, "ValidationMessage");
            validationLayout.Children.Add(validationLabel);
            formGrid.Children.Add(validationLayout);

            // Workflow
            var workflowLayout = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
            Grid.SetRow(workflowLayout, 8);
            workflowLayout.Children.Add(new WorkflowControl());

            var returnToRootEntry = new Entry();
            returnToRootEntry.TextChanged += ReturnToRootPage;
            returnToRootEntry.IsVisible = false;
            returnToRootEntry.SetBinding(Entry.TextProperty, "ReturnToRootPage");
            workflowLayout.Children.Add(returnToRootEntry);

            var returnToRequestEntry = new Entry();
            returnToRequestEntry.TextChanged += ReturnToRequestPage;
            returnToRequestEntry.IsVisible = false;
            returnToRequestEntry.SetBinding(Entry.TextProperty, "ReturnToRequestPage");
            workflowLayout.Children.Add(returnToRequestEntry);
            formGrid.Children.Add(workflowLayout);

            scrollView.Content = formGrid;
            rootGrid.Children.Add(scrollView);

            Indicator = new CustomActivityIndicator();
            Grid.SetRow(Indicator, 0);
            Indicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            Indicator.HorizontalOptions = LayoutOptions.Center;
            Indicator.VerticalOptions = LayoutOptions.CenterAndExpand;
            rootGrid.Children.Add(Indicator);

            Content = rootGrid;
        }
    }
}
