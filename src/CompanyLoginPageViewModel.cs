/*
 * Backs the company identification step that comes before employee login. Typing an identifier
 * longer than two characters enables the validate command, which sends the identifier through
 * DataService. A returned company with a non-zero CompanyId has its API and advertisement flag
 * copied into AppSettings and the identifier saved in application properties, then a
 * MessagingCenter message moves on to employee login. A null result or a zero id shows an alert
 * instead. The handler sets IsBusy and disables the button while the request runs, and the finally
 * block undoes both on every path.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace LanleRa
{
    public class CompanyLoginPageViewModel : ObservableObject
    {
        #region Private Instances

        private string _companyIdentification;
        private Company _company;
        private DataService _service;
        private bool _isBusy;
        private bool _isEnabled;

        #endregion
        /// <summary>
        /// The view starts not busy and disabled, so the validate button stays off until an
        /// identifier is typed.
        /// </summary>
        public CompanyLoginPageViewModel():base(true)
        {
            IsBusy = false;
            IsEnabled = false;
            _service = new DataService();
            ValidateCompanyCommand = new Command(ValidateCompany);
         }


        #region Methodes
        public ICommand ValidateCompanyCommand { get; private set; }


        #endregion
        #region Properties

        public string CompanyIdentification
        {
            get => _companyIdentification;
            set
            {
                // IsEnabled is worked out before the value is stored: "abc" (length 3) enables the
                // command, "ab" (length 2) or null disables it.
                if (value != null)
                {
                    if (value.Length > 2)
                    {
                        IsEnabled = true;
                    }
                    else
                    {
                        IsEnabled = false;
                    }
                }
                else
                {
                    IsEnabled = false;
                }

                SetProperty(ref _companyIdentification, value);
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);

        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }
        #endregion

        #region Command Handlers

        /// <summary>
        /// Being async void, this handler cannot report failure to the Command, so every exception
        /// is caught here and shown as an alert.
        /// </summary>
        private async void ValidateCompany()
        {
            try
            {
                IsBusy= true;
                IsEnabled = false;
                Company companyRequest = new Company();
                companyRequest.CompanyIdentification = _companyIdentification;
                _company = await _service.ValidateCompany(companyRequest);

                // A null company is treated as a connection problem, not as an unknown company.
                if (_company==null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Please check your internet connection", "Ok");
                    NotifyAllPropertiesChanged();
                    return;
                }
                    
                // A CompanyId of 0 is how an identifier that matches no company comes back.
                if (_company.CompanyId != 0)
                {
                    AppSettings.CompanyApi = _company.CompanyApi;
                    AppSettings.ShowAdvertisment = _company.ShowAdvertisment;
                    Application.Current.Properties["CompanyIdentification"] = _companyIdentification;
                    // The identifier is written to disk before navigating, so it is already stored
                    // when the employee login page takes over.
                    await Application.Current.SavePropertiesAsync();

                    MessagingCenter.Send<object>(this, MessageEvents.Employee_Login_Page);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Wrong Company Name", "Ok");
                    NotifyAllPropertiesChanged();
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the service call or from saving properties, ends
                // with this generic alert.
                await Application.Current.MainPage.DisplayAlert("Error", "Something went wrong", "Ok");
            }
            finally
            {
                IsEnabled = true;
                IsBusy = false;
            }
        }
        #endregion

        #region Property Changed        

        protected override void OnCultureChanged(System.Globalization.CultureInfo culture)
        {
          

        }
        #endregion
    }
}
