/*
 * Shows a certificate-request page whose CertificateRequestViewModel lives in its binding context,
 * and navigates away when text changes. Each of the two text-change handlers skips its first event
 * and acts on every later one: one pops back, the other replaces this page with the request list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CertificateRequest : ContentPage
    {
        /// <summary>
        /// Cleared after the first ReturnToRootPage call, so only later text changes pop the page.
        /// </summary>
        private bool firstTimeRoot = true;
        private bool firstTimeRequest = true;
        public CertificateRequest()
        {
            InitializeComponent();
            viewModel = new CertificateRequestViewModel();
        }
        public CertificateRequest(int requestID)
        {
            InitializeComponent();
            viewModel = new CertificateRequestViewModel(requestID);
            BindingContext = viewModel;
        }
        /// <summary>
        /// The view model is stored in BindingContext itself, so the getter yields null if the
        /// context is replaced by another type.
        /// </summary>
        CertificateRequestViewModel viewModel
        {
            get { return BindingContext as CertificateRequestViewModel; }
            set { BindingContext = value; }
        }
        async void ReturnToRootPage(object sender, TextChangedEventArgs e)
        {
            if (firstTimeRoot)
            {

            }
            else
            {
                await this.Navigation.PopAsync();
            }

            firstTimeRoot = false;
        }
        async void ReturnToRequestPage(object sender, TextChangedEventArgs e)
        {
            if (firstTimeRequest)
            {

            }
            else
            {

                // Removing this page once the list is pushed keeps the back stack from returning
                // to the finished request.
                await this.Navigation.PushAsync(new EmployeeRequests());

                this.Navigation.RemovePage(this);

            }

            firstTimeRequest = false;
        }


    }
}
