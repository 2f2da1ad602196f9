/*
 * Code-behind for a page bound to a PermissionRequestViewModel, which is built for a given request
 * ID or with none. Two text-change handlers drive navigation: each ignores its first event, then
 * either pops this page or pushes the request list in its place.
 */
using Xamarin.Forms;

namespace LanleRa
{
    public partial class PermissionRequest : ContentPage
    {
        /// <summary>
        /// These flags mark whether each handler has already seen its first TextChanged event.
        /// </summary>
        bool firstTimeRoot = true;
        bool firstTimeRequest = true;

        public PermissionRequest()
        {
            InitializeComponent();
            viewModel = new PermissionRequestViewModel();
        }

        public PermissionRequest(int requestID)
        {
            InitializeComponent();

            viewModel = new PermissionRequestViewModel(requestID);
            BindingContext = viewModel;
        }

        /// <summary>
        /// The view model lives in BindingContext, so assigning it also binds the page.
        /// </summary>
        PermissionRequestViewModel viewModel
        {
            get { return BindingContext as PermissionRequestViewModel; }
            set { BindingContext = value; }
        }

        async void ReturnToRootPage(object sender, TextChangedEventArgs e)
        {
            // The first event only clears the flag, and every later one pops this page.
            if (!firstTimeRoot)
            {
                await Navigation.PopAsync();
            }
            firstTimeRoot = false;
        }

        /// <summary>
        /// Removing this page once the request list is pushed keeps Back from returning to the
        /// finished request.
        /// </summary>
        async void ReturnToRequestPage(object sender, TextChangedEventArgs e)
        {
            // The first event only clears the flag, as in ReturnToRootPage.
            if (!firstTimeRequest)
            {
                await Navigation.PushAsync(new EmployeeRequests());
                Navigation.RemovePage(this);
            }
            firstTimeRequest = false;
        }
    }
}
