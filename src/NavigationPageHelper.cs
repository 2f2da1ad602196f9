/*
 * Wraps a page in a NavigationPage with white bar text; nothing else is configured.
 */
using Xamarin.Forms;

namespace LanleRa
{
    public static class NavigationPageHelper
    {
        public static NavigationPage Create(Page page)
        {
            return new NavigationPage(page)
            {
                BarTextColor = Color.White
            };
        }
    }
}
