// Stand-in for the Grial kit's PickerProperties: an attached text alignment that a Picker takes over.
using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
    public static class PickerProperties
    {
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.CreateAttached(
            "HorizontalTextAlignment",
            typeof(TextAlignment),
            typeof(PickerProperties),
            TextAlignment.Start,
            propertyChanged: OnHorizontalTextAlignmentChanged);

        public static TextAlignment GetHorizontalTextAlignment(BindableObject view)
        {
            return (TextAlignment)view.GetValue(HorizontalTextAlignmentProperty);
        }

        public static void SetHorizontalTextAlignment(BindableObject view, TextAlignment value)
        {
            view.SetValue(HorizontalTextAlignmentProperty, value);
        }

        private static void OnHorizontalTextAlignmentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Picker picker)
            {
                picker.HorizontalTextAlignment = (TextAlignment)newValue;
            }
        }
    }
}
