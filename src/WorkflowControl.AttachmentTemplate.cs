/*
 * Builds the row template for the attachment list in the workflow view. Each row pairs the
 * attachment's file name with a "View" button that passes the row's item to
 * ViewAttachment_Clicked.
 */
using BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkflowControl : ContentView
    {
        private void InitializeAttachmentTemplate()
        {
            // The factory runs once for every cell the list creates, so each row gets its own
            // label and button, and the Clicked handler is attached to each new button.
            attachmentListWorkflow.ItemTemplate = new DataTemplate(() =>
            {
                Label lblFilepath = new Label();
                lblFilepath.SetBinding(Label.TextProperty, "FileName");
                lblFilepath.VerticalTextAlignment = TextAlignment.Center;
                lblFilepath.HeightRequest = 35;

                StackLayout stackFile = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        lblFilepath
                    }
                };

                UXDivers.Artina.Shared.Button viewButton = new UXDivers.Artina.Shared.Button
                {
                    Style = (Style)Application.Current.Resources["PrimaryActionButtonStyleNoRadius"],
                    Text = Utils.Translate("View"),
                    CornerRadius = 0,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    HeightRequest = 35,
                    WidthRequest = 90,
                    TextColor = Color.White
                };
                // Column 2 is the last of three star columns sized 2:1:1, so the button sits in
                // the right quarter of the row. For example, a 100-unit row splits into 50, 25 and
                // 25.
                Grid.SetColumn(viewButton, 2);
                // Binding "." passes the whole row item, so the click handler can read the
                // attachment from the button's CommandParameter.
                viewButton.SetBinding(Button.CommandParameterProperty, ".");
                viewButton.Clicked += ViewAttachment_Clicked;

                StackLayout stackL = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        stackFile,
                        new Grid
                        {
                            Padding = new Thickness(0),
                            Margin = new Thickness(0, 0, 0, 5),
                            Children =
                            {
                                viewButton,
                            },
                            ColumnDefinitions =
                            {
                                new ColumnDefinition{ Width = new GridLength(2,GridUnitType.Star)},
                                new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)},
                                new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star)},
                            }
                        }
                    },

                };

                // The list's template must produce a Cell, so the layout is wrapped in a ViewCell.
                var cell = new ViewCell();
                cell.View = stackL;

                return cell;
            });
        }
    }
}
