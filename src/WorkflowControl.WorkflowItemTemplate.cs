/*
 * Builds, in code, the card cell for one workflow step: a shadowed frame with a silver outline
 * holding five caption/value rows. CreateRow makes each row. It binds the caption text through
 * TranslateExtension using a resource key, and binds the value label to a property path on the
 * cell's binding context. LoadDataTemplate builds a new ViewCell on each call, so no view is
 * shared between cells.
 */
using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlFilePath("Views/Common/WorkflowControl.xaml")]
    public partial class WorkflowControl : ContentView
    {
        // Item template of a single workflow step shown as a card.
        private sealed class WorkflowItemTemplate
        {
            internal object LoadDataTemplate()
            {
                // The -10 padding pulls the rows outward into the frame's own padding, which
                // tightens the card around its text.
                var fields = new StackLayout
                {
                    Padding = new Thickness(-10),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0
                };
                // Rows stack top to bottom in this order. Each value path is resolved against the
                // cell's BindingContext, so the item needs properties such as EmployeeName.
                fields.Children.Add(CreateRow("StringEmployeeName", "EmployeeName"));
                fields.Children.Add(CreateRow("StringDateReceived", "RequestDate"));
                fields.Children.Add(CreateRow("StringActionDate", "ActionDate"));
                fields.Children.Add(CreateRow("StringStatus", "Status"));
                fields.Children.Add(CreateRow("StringRemarks", "Remarks"));

                var container = new StackLayout
                {
                    Padding = new Thickness(5),
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                container.Children.Add(fields);

                var frame = new Frame
                {
                    HasShadow = true,
                    Margin = new Thickness(6),
                    OutlineColor = Color.Silver,
                    Content = container
                };

                return new ViewCell { View = frame };
            }

            /// <summary>
            /// Returns one horizontal row: a bold caption fixed at 120 wide, then a value that
            /// fills the remaining width.
            /// </summary>
            private static StackLayout CreateRow(string captionKey, string valuePath)
            {
                var caption = new Label
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    FontSize = 14,
                    WidthRequest = 120
                };
                var translate = new TranslateExtension { Key = captionKey };
                // The cast selects the extension's Binding-producing ProvideValue, called here
                // with no service provider, so the caption text comes from a Binding built from
                // the key.
                caption.SetBinding(Label.TextProperty, ((IMarkupExtension<Binding>)translate).ProvideValue(null));

                var value = new Label
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    FontSize = 14
                };
                // A plain path binding with no converter, so the label shows the bound property's
                // text form.
                value.SetBinding(Label.TextProperty, valuePath);

                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                // Caption is added before the value so it sits on the left.
                row.Children.Add(caption);
                row.Children.Add(value);
                return row;
            }
        }
    }
}
