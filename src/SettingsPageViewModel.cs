/*
 * An empty view model with no state; its constructor does nothing.
 */
using Plugin.FirebasePushNotification;
using LanleRa.Controls;
using Xamarin.Forms;

namespace LanleRa
{
    public class SettingsPageViewModel
    {

        public SettingsPageViewModel()
        {
	      }


    }
}
