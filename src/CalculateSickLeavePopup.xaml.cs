/*
 * Shows a sick-leave popup bound to a view model. Back presses are consumed, and when built with a
 * view model, background taps are ignored, so the close button's handler pops it with animation.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalculateSickLeavePopup : PopupPage
    {
        public CalculateSickLeavePopup()
        {
            InitializeComponent();
        }

        public CalculateSickLeavePopup(SickLeaveRequestViewModel sickLeaveViewModel)
        {
            InitializeComponent();
            BindingContext = sickLeaveViewModel;
            // Unlike the parameterless constructor, this instance can't be dismissed by tapping
            // outside it.
            CloseWhenBackgroundIsClicked = false;
        }

        // Invoked when a hardware back button is pressed
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the popup stays open.
            return true;
        }

        //Called if the "Close" button is clicked
        private async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
