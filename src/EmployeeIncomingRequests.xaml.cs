/*
 * Lists an employee's incoming requests through EmployeeIncomingRequestsViewModel and opens the
 * one whose button is tapped. The tap handler sets the busy flag, waits one second on a background
 * task, then opens the request on the main thread. Opening picks a page by the request's workflow
 * type and stores the workflow id in AppSettings.workflowId first. Types without a page offer a
 * web view built from a URL the view model encodes. OnAppearing clears the busy flag and the
 * shared workflow id when the page shows again.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using System.Net.Http;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmployeeIncomingRequests : ContentPage
    {
		public EmployeeIncomingRequests ()
		{
			InitializeComponent ();
            // Replaces any existing recognizers with one tap recognizer that has no command or
            // handler attached.
            IncomingRequestsListView.GestureRecognizers.Clear();
            IncomingRequestsListView.GestureRecognizers.Add(new TapGestureRecognizer());
            viewModel = new EmployeeIncomingRequestsViewModel();
			BindingContext = viewModel;
            // Sizes the list for every row at 185 units each once the total arrives, e.g. 4
            // requests give a height of 740.
            viewModel.PropertyChanged += (s, e) => IncomingRequestsListView.HeightRequest = viewModel.TotalValue * 185;

        }
        /// <summary>
        /// Retrieveing the  EmployeeIncomingRequestsViewModel of the content page
        /// </summary>
        EmployeeIncomingRequestsViewModel viewModel
        {
            // Returns null if the BindingContext is later set to an object of another type.
            get { return BindingContext as EmployeeIncomingRequestsViewModel; }
            set { BindingContext = value; }
        }
        /// <summary>
        /// Redirects the request based on work flow type id
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewRequest_ClickedAsync(object sender, EventArgs e)
        {
            viewModel.IsBusy = true;
            // The handler returns at once; the busy flag set just above takes effect before the
            // one-second delay ends and the request opens.
            Task.Run(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
                // Navigation and alerts touch the UI, so they are marshalled back to the main
                // thread.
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
                        // OpenRequest may have stored the workflow id before failing, so it is
                        // reset here.
                        AppSettings.workflowId = 0;
                        await DisplayAlert("Input error", "Something went wrong", "OK");
                    }
                });
                // Gives the lambda a result; the task returned by Task.Run is not kept or awaited.
                return 0;
            });

        }
        /// <summary>
        /// Opens the selected request
        /// </summary>
        /// <param name="sender">the selected request with button</param>
        private async Task OpenRequest(object sender)
        {
            // If the sender is not a Button or its parameter is not a Requests, a
            // NullReferenceException follows and the caller shows the error alert.
            var item = (sender as Button).CommandParameter as Requests;

            int request_id = item.RequestID;
            int workFlowTypeID = item.WorkFlowTypeID;
            int workFlowID = item.ID;
            int applicationNo = item.ApplicationNo;

            // Stored before the switch, so it stays set unless the fallback's Back choice, the
            // error path or OnAppearing resets it to 0.
            AppSettings.workflowId = workFlowID;
            switch (workFlowTypeID)
            {
                case (int)RequestTypes.AnnualLeaveRequest:
                    await Navigation.PushAsync(new AnnualLeaveRequest(request_id, workFlowID));
                    break;
                case (int)RequestTypes.SickLeaveRequest:
                    await Navigation.PushAsync(new SickLeaveRequest(request_id, workFlowID));
                    break;
                case (int)RequestTypes.OtherLeaveRequest:
                    await Navigation.PushAsync(new OtherLeaveRequest(request_id, workFlowID));
                    break;
                case (int)RequestTypes.PermissionRequest:
                    // PermissionRequest and CertificateRequest take only the request id.
                    await Navigation.PushAsync(new PermissionRequest(request_id));
                    break;
                case (int)RequestTypes.OtherHumanResourceRequest:
                    await Navigation.PushAsync(new OtherHumanResourceRequest(request_id, workFlowID));
                    break;
                case (int)RequestTypes.OfficialDutyRequest:
                    await Navigation.PushAsync(new OfficialDutyRequest(request_id, workFlowID));
                    break;
                case (int)RequestTypes.CertificateRequest:
                      await Navigation.PushAsync(new CertificateRequest(request_id));
                     break;
                default:
                    viewModel.IsBusy = false;
                    // The accept button is "Back", so true means go back and false means open the
                    // website.
                    var answer = await Application.Current.MainPage.DisplayAlert("Message", "This request isn't available on the mobile app", "Back", "Open request on website");
                    if (answer)
                    {
                        //go back
                        AppSettings.workflowId = 0;

                    }
                    else
                    {
                        //open requests on the web view
                        viewModel.IsBusy = true;
                        // The busy flag stays true here until OnAppearing runs after this page
                        // returns.
                        await Navigation.PushAsync(new WebViewPage(await viewModel.getEncodedURL(request_id, workFlowID, workFlowTypeID, applicationNo)));

                    }
                    break;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs when the page is shown again after a pushed page is popped, clearing the
            // spinner and the workflow id left from that visit.
            viewModel.IsBusy = false;

            AppSettings.workflowId = 0;

        }
    }
}
