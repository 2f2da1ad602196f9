/*
 * Builds the workflow view in code as a four-row grid of attachments, request buttons, history and
 * an action panel, registers each control by name and keeps each in a field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Artina = UXDivers.Artina.Shared;

namespace LanleRa
{
    public partial class WorkflowControl : ContentView
    {
        private StackLayout attachmentStack, actionMode;
        private ListView attachmentListWorkflow, WorkflowHistory;
        private Artina.Button BtnSendRequest, BtnUpdateRequest, BtnEditRequest, BtnCancelRequest, BtnAction;
        private CustomPicker ActionPicker;
        private CustomEntry actionRemarks;
        /// <summary>
        /// Hidden labels whose IsEnabled is two-way bound to the context's IsEnabled and IsBusy.
        /// </summary>
        private Label EnableField, BusyField;

        private void InitializeComponent()
        {
            BindingBase Translate(string key) =>
                ((IMarkupExtension<Binding>)new Artina.TranslateExtension { Key = key }).ProvideValue(null);

            Style ResourceStyle(string key) =>
                Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) ? value as Style : null;

            void ApplyOrientation(View view)
            {
                var width = new Artina.OnOrientationDouble
                {
                    LandscapePhone = 200d,
                    LandscapeTablet = 400d
                };
                view.SetBinding(VisualElement.WidthRequestProperty, ((IMarkupExtension<Binding>)width).ProvideValue(null));

                var horizontal = new Artina.OnOrientationLayoutOptions
                {
                    PortraitPhone = LayoutOptions.Fill,
                    LandscapePhone = LayoutOptions.Center,
                    PortraitTablet = LayoutOptions.Fill,
                    LandscapeTablet = LayoutOptions.Center
                };
                view.SetBinding(View.HorizontalOptionsProperty, ((IMarkupExtension<Binding>)horizontal).ProvideValue(null));
            }

            var rootGrid = new Grid
            {
                RowSpacing = 20d,
                Padding = new Thickness(0d, 20d, 0d, 0d)
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Attachments
            var attachmentStackLayout = new StackLayout { IsVisible = false };
            Grid.SetRow(attachmentStackLayout, 0);

            var attachmentList = new ListView { HasUnevenRows = true };
            attachmentList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Attachments");
            attachmentList.BindingContextChanged += AttachmentList_BindingContextChanged;

            var attachmentsHeader = new Label { VerticalTextAlignment = TextAlignment.Center };
            Grid.SetColumn(attachmentsHeader, 0);
            attachmentsHeader.SetBinding(Label.TextProperty, Translate("StringAttachments"));
            attachmentsHeader.SetDynamicResource(Label.TextColorProperty, "AccentColor");
            attachmentList.Header = attachmentsHeader;
            attachmentList.ItemTemplate = new DataTemplate(typeof(ViewCell));

            var attachmentListHolder = new StackLayout();
            attachmentListHolder.Children.Add(attachmentList);
            attachmentStackLayout.Children.Add(attachmentListHolder);
            rootGrid.Children.Add(attachmentStackLayout);

            // Request buttons
            var buttonGrid = new Grid();
            Grid.SetRow(buttonGrid, 1);
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var sendButton = new Artina.Button { HeightRequest = 40d };
            Grid.SetColumnSpan(sendButton, 2);
            sendButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            sendButton.Style = ResourceStyle("PrimaryActionButtonStyle");
            sendButton.VerticalOptions = LayoutOptions.End;
            sendButton.SetBinding(Xamarin.Forms.Button.TextProperty, Translate("StringSendRequest"));
            ApplyOrientation(sendButton);
            sendButton.SetBinding(Xamarin.Forms.Button.CommandProperty, "SendRequestCommand");
            sendButton.IsVisible = false;
            buttonGrid.Children.Add(sendButton);

            var updateButton = new Artina.Button { HeightRequest = 40d };
            Grid.SetColumnSpan(updateButton, 2);
            updateButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
            updateButton.Style = ResourceStyle("PrimaryActionButtonStyle");
            updateButton.VerticalOptions = LayoutOptions.End;
            updateButton.SetBinding(Xamarin.Forms.Button.TextProperty, Translate("StringUpdateRequest"));
            ApplyOrientation(updateButton);
            updateButton.SetBinding(Xamarin.Forms.Button.CommandProperty, "SendRequestCommand");
            updateButton.IsVisible = false;
            buttonGrid.Children.Add(updateButton);

            var editButton = new Artina.Button { HeightRequest = 40d };
            Grid.SetColumn(editButton, 0);
            editButton.Style = ResourceStyle("SaveButtonStyle");
            editButton.VerticalOptions = LayoutOptions.End;
            editButton.SetBinding(Xamarin.Forms.Button.TextProperty, Translate("StringEditRequest"));
            ApplyOrientation(editButton);
            editButton.Clicked += EditRequest_Clicked;
            editButton.IsVisible = false;
            buttonGrid.Children.Add(editButton);

            var cancelButton = new Artina.Button { HeightRequest = 40d };
            Grid.SetColumn(cancelButton, 1);
            cancelButton.Style = ResourceStyle("DeleteButtonStyle");
            cancelButton.VerticalOptions = LayoutOptions.End;
            cancelButton.SetBinding(Xamarin.Forms.Button.TextProperty, Translate("StringCancelRequest"));
            ApplyOrientation(cancelButton);
            cancelButton.Clicked += CancelWorkflow_Clicked;
            cancelButton.IsVisible = false;
            buttonGrid.Children.Add(cancelButton);

            rootGrid.Children.Add(buttonGrid);

            // Request history
            var historyStack = new StackLayout();
            Grid.SetRow(historyStack, 2);

            var historyList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                IsVisible = false,
                HasUnevenRows = true
            };

            var historyHeader = new StackLayout { Padding = new Thickness(0d, 10d, 0d, 10d) };
            var historyTitle = new Label { FontSize = 16d };
            historyTitle.SetBinding(Label.TextProperty, Translate("StringRequestHistory"));
            historyHeader.Children.Add(historyTitle);
            historyList.Header = historyHeader;

            historyList.ItemTemplate = new DataTemplate(new WorkflowItemTemplate().LoadDataTemplate);

            historyStack.Children.Add(historyList);
            rootGrid.Children.Add(historyStack);

            // Approval action
            var actionStack = new StackLayout { IsVisible = false };
            Grid.SetRow(actionStack, 3);

            var actionLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Action"
            };
            actionStack.Children.Add(actionLabel);

            var actionPicker = new CustomPicker { Title = "Select An Action" };
            actionPicker.SetDynamicResource(Picker.TextColorProperty, "BaseTextColor");
            actionStack.Children.Add(actionPicker);

            var commentsLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
            commentsLabel.SetBinding(Label.TextProperty, Translate("StringComments"));
            actionStack.Children.Add(commentsLabel);

            var remarksEntry = new CustomEntry();
            remarksEntry.SetBinding(Entry.PlaceholderProperty, Translate("StringComments"));
            remarksEntry.VerticalOptions = LayoutOptions.FillAndExpand;
            remarksEntry.HeightRequest = 80d;
            remarksEntry.Style = ResourceStyle("ArtinaEntryStyle");
            actionStack.Children.Add(remarksEntry);

            var actionButton = new Artina.Button { HeightRequest = 40d };
            actionButton.Style = ResourceStyle("PrimaryActionButtonStyle");
            actionButton.VerticalOptions = LayoutOptions.End;
            actionButton.Text = "Submit Action";
            ApplyOrientation(actionButton);
            actionButton.Clicked += SubmitAction_Clicked;
            actionStack.Children.Add(actionButton);

            rootGrid.Children.Add(actionStack);

            // Hidden state holders
            var enableLabel = new Label();
            enableLabel.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled", BindingMode.TwoWay);
            enableLabel.IsVisible = false;
            rootGrid.Children.Add(enableLabel);

            var busyLabel = new Label();
            busyLabel.SetBinding(VisualElement.IsEnabledProperty, "IsBusy", BindingMode.TwoWay);
            busyLabel.IsVisible = false;
            rootGrid.Children.Add(busyLabel);

            INameScope nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("attachmentStack", attachmentStackLayout);
            nameScope.RegisterName("attachmentListWorkflow", attachmentList);
            nameScope.RegisterName("BtnSendRequest", sendButton);
            nameScope.RegisterName("BtnUpdateRequest", updateButton);
            nameScope.RegisterName("BtnEditRequest", editButton);
            nameScope.RegisterName("BtnCancelRequest", cancelButton);
            nameScope.RegisterName("WorkflowHistory", historyList);
            nameScope.RegisterName("actionMode", actionStack);
            nameScope.RegisterName("ActionPicker", actionPicker);
            nameScope.RegisterName("actionRemarks", remarksEntry);
            nameScope.RegisterName("BtnAction", actionButton);
            nameScope.RegisterName("EnableField", enableLabel);
            nameScope.RegisterName("BusyField", busyLabel);

            attachmentStack = attachmentStackLayout;
            attachmentListWorkflow = attachmentList;
            BtnSendRequest = sendButton;
            BtnUpdateRequest = updateButton;
            BtnEditRequest = editButton;
            BtnCancelRequest = cancelButton;
            WorkflowHistory = historyList;
            actionMode = actionStack;
            ActionPicker = actionPicker;
            actionRemarks = remarksEntry;
            BtnAction = actionButton;
            EnableField = enableLabel;
            BusyField = busyLabel;

            Content = rootGrid;
        }
    }
}
