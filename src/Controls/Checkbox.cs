/*
 * Mirrors the check box's IsChecked into a two-way bindable Checked property.
 */
using Xamarin.Forms;

namespace LanleRa.Controls
{
    /// <summary>
    /// A check box whose bindable Checked follows the box both ways.
    /// </summary>
    public class Checkbox : CheckBox
    {
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(Checkbox), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((Checkbox)bindable).IsChecked = (bool)newValue);

        public Checkbox()
        {
            // Each toggle writes Checked, which sets IsChecked back to the same value; a bindable
            // property set to its current value raises no change, so the round trip ends there.
            CheckedChanged += (sender, args) => Checked = args.Value;
        }

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }
    }
}
