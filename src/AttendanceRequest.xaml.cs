/*
 * Shows a page bound to a new AttendanceRequestViewModel that navigates when watched text changes:
 * one handler pops back, the other replaces this page with EmployeeRequests. Each handler ignores
 * its first text-changed event.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceRequest : ContentPage
    {
        /// <summary>
        /// Each flag stays true until its handler's first call, so the first text change each
        /// handler receives causes no navigation.
        /// </summary>
        bool firstTimeRoot = true;
        bool firstTimeRequest = true;
        public AttendanceRequest()
        {
            InitializeComponent ();
            viewModel = new AttendanceRequestViewModel();
        }
        /// <summary>
        /// Backed by BindingContext itself, so the getter returns null if another object replaces
        /// the context.
        /// </summary>
        AttendanceRequestViewModel viewModel
        {
            get { return BindingContext as AttendanceRequestViewModel; }
            set { BindingContext = value; }
        }

        private async void ReturnToRootPage(object sender, TextChangedEventArgs e)
        {
            if (!firstTimeRoot)
            {
                await Navigation.PopAsync();
            }

            firstTimeRoot = false;
        }
        private async void ReturnToRequestPage(object sender, TextChangedEventArgs e)
        {
            if (!firstTimeRequest)
            {
                // Removes this page once the requests list is pushed, so back navigation skips it.
                await Navigation.PushAsync(new EmployeeRequests());
                Navigation.RemovePage(this);
            }

            firstTimeRequest = false;
        }
    }
}
