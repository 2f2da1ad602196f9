using System.Threading.Tasks;
using LanleRa.Resx;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Base of the request forms' view models: busy and read-only state, the validation line, the
    /// two texts whose change makes the page leave, and the server's answer to a send.
    /// </summary>
    public class RequestFormViewModel : ObservableObject
    {
        private bool _isBusy;
        private bool _isEnabled;
        private bool _isNotValid;
        private string _validationMessage;
        private string _returnToRootPage;
        private string _returnToRequestPage;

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
        /// A blank answer means the server stored the request: the user is told, then the page
        /// leaves for My requests (an opened request) or the dashboard. Any other answer is the
        /// server's reason to refuse; it is shown and the form stays.
        /// </summary>
        protected async Task ShowServerAnswer(string answer, bool openedRequest)
        {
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
