/*
 * Shows a menu list; choosing an item passes the injected navigation to that item so it can open
 * its sample, and a close button pops this page.
 */
using System;
using Xamarin.Forms;

namespace LanleRa
{
    public partial class MainMenuPage : ContentPage
    {
        private readonly INavigation _navigation;

        public MainMenuPage(INavigation navigation)
        {
            InitializeComponent();
            _navigation = navigation;
            BindingContext = new MainMenuPageViewModel();
        }

        public async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = sampleListView.SelectedItem as InitializeMainMenuItems;

            if (item != null)
            {
                await item.NavigateToSample(_navigation);
                // Clearing lets the same item be picked again.
                sampleListView.SelectedItem = null;
            }
        }

        async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            // Uses the page's own Navigation, not the injected one.
            await Navigation.PopAsync();
        }
    }
}
