/*
 * Shows the employee's requests and opens the one whose button was pressed, choosing a page from
 * its workflow type. A button press sets the view model busy and waits one second on a background
 * task, then opens the request on the main thread. AppSettings.workflowId is shared state: it
 * holds the opened request's workflow ID and is set back to 0 when the page reappears, when
 * opening fails, or when the user chooses Back.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeRequests : ContentPage
    {
        /// <summary>
        /// Reads and writes BindingContext, so the view model and the page's bindings are always
        /// the same object.
        /// </summary>
        EmployeeRequestsViewModel viewModel
        {
            get { return BindingContext as EmployeeRequestsViewModel; }
            set { BindingContext = value; }
        }
        public EmployeeRequests()
        {
            InitializeComponent();
            MyRequestsListView.GestureRecognizers.Clear();
            MyRequestsListView.GestureRecognizers.Add(new TapGestureRecognizer());
            viewModel = new EmployeeRequestsViewModel();
            BindingContext = viewModel;
            // The total arrives after the page is built, so the height follows it.
            viewModel.PropertyChanged += (s, e) => MyRequestsListView.HeightRequest = (viewModel.TotalValue*185);
        }

        /// <summary>
        /// Returns at once; the opening runs later on the background task queued here.
        /// </summary>
        void ViewRequest_ClickedAsync(object sender, EventArgs e)
        {
            viewModel.IsBusy = true;
            Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
                // The wait runs off the main thread, but navigation and alerts must run on it.
                Device.BeginInvokeOnMainThread(async () =>
               {
                   try
                   {
                       await OpenRequest(sender);
                   }
                   catch (Exception)
                   {
                       // The request could not be opened, e.g. the server is unreachable.
                       viewModel.IsBusy = false;
                       AppSettings.workflowId = 0;
                       await DisplayAlert("Input error", "Something went wrong", "OK");
                   }
               });
                return 0;
            });
        }

        async Task OpenRequest(object sender)
        {
            // The button's CommandParameter must carry a Requests item; any other value throws
            // here, and the caller's catch shows the error alert.
            Requests request = (sender as Button).CommandParameter as Requests;
            int requestID = request.RequestID;
            int workFlowTypeID = request.WorkFlowTypeID;
            int workFlowID = request.ID;
            int applicationNo = request.ApplicationNo;
            AppSettings.workflowId = workFlowID;
            // A type with no case here offers the website instead; for example, a type matching
            // PermissionRequest opens that page with the request ID only.
            switch (workFlowTypeID)
            {
                case (int)RequestTypes.AnnualLeaveRequest:
                    await Navigation.PushAsync(new AnnualLeaveRequest(requestID, workFlowID));
                    break;
                case (int)RequestTypes.SickLeaveRequest:
                    await Navigation.PushAsync(new SickLeaveRequest(requestID, workFlowID));
                    break;
                case (int)RequestTypes.OtherLeaveRequest:
                    await Navigation.PushAsync(new OtherLeaveRequest(requestID, workFlowID));
                    break;
                case (int)RequestTypes.PermissionRequest:
                    await Navigation.PushAsync(new PermissionRequest(requestID));
                    break;
                case (int)RequestTypes.OtherHumanResourceRequest:
                    await Navigation.PushAsync(new OtherHumanResourceRequest(requestID, workFlowID));
                    break;
                case (int)RequestTypes.OfficialDutyRequest:
                    await Navigation.PushAsync(new OfficialDutyRequest(requestID, workFlowID));
                    break;
                case (int)RequestTypes.CertificateRequest:
                    await Navigation.PushAsync(new CertificateRequest(requestID));
                    break;
                default:
                    {
                        viewModel.IsBusy = false;
                        // The accept button is "Back", so true means the user declined the
                        // website.
                        bool answer = await Application.Current.MainPage.DisplayAlert("Message", "This request isn't available on the mobile app", "Back", "Open request on website");
                        if (answer)
                        {
                            AppSettings.workflowId = 0;
                        }
                        else
                        {
                            // Stays busy while the encoded URL is fetched and the web page opens.
                            viewModel.IsBusy = true;
                            await Navigation.PushAsync(new WebViewPage(await viewModel.getEncodedURL(requestID, workFlowID, workFlowTypeID, applicationNo)));
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Runs again when the user comes back from an opened request, clearing the busy flag and
        /// the shared workflow ID.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.IsBusy = false;
            AppSettings.workflowId = 0;
        }
    }
}
