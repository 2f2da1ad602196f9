/*
 * An empty view model with no state; its constructor does nothing.
 */
using Plugin.FirebasePushNotification;
using Xamarin.Forms;

namespace LanleRa
{
    public class TeamProfileViewModel
    {
        public TeamProfileViewModel()
        {
           
        }

    }
}
