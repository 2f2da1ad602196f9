/*
 * Builds, in code, the list cell for attendance records: a vertical stack of two-column grid rows,
 * each pairing a translated caption on the left with a value bound to the item's properties on the
 * right. LoadDataTemplate assembles six rows through CreateRow, passing value views made by
 * CreateValueLabel or a read-only checkbox, while Handle_ItemSelected clears the list's selection
 * whenever it fires.
 */
using LanleRa.Controls;
using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    public partial class EmployeeAttendance : ContentPage
    {
        /// <summary>
        /// Resetting SelectedItem to null keeps a tapped row from staying highlighted.
        /// </summary>
        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        private sealed class AttendanceItemTemplate
        {
            /// <summary>
            /// Each call returns a new ViewCell, and rows appear in the order they are added; only
            /// the date row gets a top padding of 10, which spaces one record from the next.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var rows = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                rows.Children.Add(CreateRow(new Thickness(0, 10, 0, 0), "TrxDate", CreateValueLabel("TrxDate", "{0:dd/MM/yyyy}")));
                rows.Children.Add(CreateRow(new Thickness(0), "TimeIn", CreateValueLabel("Time01In", "{0:HH:mm}")));
                rows.Children.Add(CreateRow(new Thickness(0), "TimeOut", CreateValueLabel("Time01Out", "{0:HH:mm}")));
                rows.Children.Add(CreateRow(new Thickness(0), "Late", CreateValueLabel("Time01LateIn", "{0:HH:mm}")));
                rows.Children.Add(CreateRow(new Thickness(0), "Permission", CreateValueLabel("Time01TotalPermissions", "{0:HH:mm}")));

                // Disabled so it only shows Time01IsAbsent; its column is set here because
                // CreateRow does not position the value view.
                var absent = new Checkbox
                {
                    IsEnabled = false,
                    WidthRequest = 5,
                    HeightRequest = 5
                };
                absent.SetBinding(Checkbox.CheckedProperty, new Binding("Time01IsAbsent"));
                Grid.SetColumn(absent, 1);
                rows.Children.Add(CreateRow(new Thickness(0), "Absent", absent));

                return new ViewCell { View = rows };
            }

            static Grid CreateRow(Thickness padding, string captionKey, View value)
            {
                var row = new Grid
                {
                    Padding = padding,
                    Margin = new Thickness(0)
                };
                // Two equal star columns give caption and value half the row width each.
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var caption = new Label
                {
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(caption, 0);
                // The cast yields a Binding, so the caption text follows the translation for
                // captionKey even outside XAML.
                var translation = ((IMarkupExtension<Binding>)new TranslateExtension { Key = captionKey }).ProvideValue(null);
                caption.SetBinding(Label.TextProperty, translation);

                row.Children.Add(caption);
                row.Children.Add(value);
                return row;
            }

            static Label CreateValueLabel(string path, string format)
            {
                var label = new Label
                {
                    VerticalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(label, 1);
                // With "{0:HH:mm}", a bound time of 08:05:30 displays as "08:05".
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: format));
                return label;
            }
        }
    }
}
