using System;
using System.Threading.Tasks;
using LanleRa.Resx;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Base of the request forms' view models: the service, busy and read-only state, the
    /// validation line, the two texts whose change makes the page leave, and the send.
    /// </summary>
    public class RequestFormViewModel : ObservableObject
    {
        protected readonly DataService _service = new DataService();
        private bool _isBusy;
        private bool _isEnabled;
        private bool _isNotValid;
        private string _validationMessage;
        private string _returnToRootPage = bool.FalseString;
        private string _returnToRequestPage = bool.FalseString;

        public RequestFormViewModel() : base(true)
        {
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// False shows the request read-only; the workflow control's Edit sets it back to true.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public bool IsNotValid
        {
            get => _isNotValid;
            set => SetProperty(ref _isNotValid, value);
        }

        public string ValidationMessage
        {
            get => _validationMessage;
            set => SetProperty(ref _validationMessage, value);
        }

        /// <summary>
        /// Starts as False, which the page's hidden entry swallows; True sends the page back.
        /// </summary>
        public string ReturnToRootPage
        {
            get => _returnToRootPage;
            set => SetProperty(ref _returnToRootPage, value);
        }

        public string ReturnToRequestPage
        {
            get => _returnToRequestPage;
            set => SetProperty(ref _returnToRequestPage, value);
        }

        /// <summary>
        /// Shows the message as the validation line; true when there is one.
        /// </summary>
        protected bool ShowValidation(string message)
        {
            ValidationMessage = message;
            IsNotValid = message.Length > 0;
            return IsNotValid;
        }

        /// <summary>
        /// Runs a server call with the page busy; a failure is reported as something gone wrong
        /// and gives false.
        /// </summary>
        protected async Task<bool> WhileBusy(Func<Task> work)
        {
            try
            {
                IsBusy = true;
                await work();
                return true;
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Input Error", AppResources.SomethingWentWrong, "OK");
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Sends the request. A blank answer means the server stored it: the user is told, then
        /// the page leaves for My requests (an opened request) or the dashboard. Any other answer
        /// is the server's reason to refuse; it is shown and the form stays.
        /// </summary>
        protected async Task Send(Func<Task<string>> send, bool openedRequest)
        {
            string answer = null;
            if (!await WhileBusy(async () => answer = await send()))
            {
                return;
            }
            if (!string.IsNullOrWhiteSpace(answer))
            {
                await Application.Current.MainPage.DisplayAlert("Input Error", answer, "OK");
                return;
            }
            await Application.Current.MainPage.DisplayAlert("Message", AppResources.StringRequestSent, "OK");
            if (openedRequest)
            {
                ReturnToRequestPage = bool.TrueString;
            }
            else
            {
                ReturnToRootPage = bool.TrueString;
            }
        }
    }
}
