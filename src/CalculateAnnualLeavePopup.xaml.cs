/*
 * Shows a popup bound to an annual leave request view model that can only be closed through its
 * close button: the view-model constructor turns off dismissal by tapping the background, and the
 * back button is swallowed.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalculateAnnualLeavePopup : PopupPage
    {
        public CalculateAnnualLeavePopup()
        {
            InitializeComponent();
        }

        public CalculateAnnualLeavePopup(AnnualLeaveRequestViewModel annualLeaveViewModel)
        {
            InitializeComponent();
         
            BindingContext = annualLeaveViewModel;
            CloseWhenBackgroundIsClicked = false;
          
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so it neither closes the popup nor
            // navigates away.
            return true;
        }
        private async void OnCloseButtonClicked(object sender, System.EventArgs args)
        {
            // PopAsync removes whichever popup is topmost on the shared stack, so this closes this
            // page only while it is on top.
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
