/*
 * An empty view model with no state; its constructor does nothing.
 */
using Xamarin.Forms;

namespace LanleRa
{
    public class LogoutPageViewModel
    {
        public LogoutPageViewModel()
        {
        }
    }
}
