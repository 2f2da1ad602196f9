// Stand-in for the Grial kit's orientation values; the phone stays in portrait, so the portrait phone value applies.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UXDivers.Artina.Shared
{
    public enum Orientation
    {
        Portrait,
        Landscape
    }

    public class OnOrientationDouble : IMarkupExtension<Binding>
    {
        public double LandscapePhone { get; set; }

        public double LandscapeTablet { get; set; }

        public Binding ProvideValue(IServiceProvider serviceProvider)
        {
            // No portrait value is given, so the size is not requested (-1, the Forms default).
            return new Binding(".", source: -1d);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }

    public class OnOrientationLayoutOptions : IMarkupExtension<Binding>
    {
        public LayoutOptions PortraitPhone { get; set; }

        public LayoutOptions LandscapePhone { get; set; }

        public LayoutOptions PortraitTablet { get; set; }

        public LayoutOptions LandscapeTablet { get; set; }

        public Binding ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding(".", source: PortraitPhone);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
