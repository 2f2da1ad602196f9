/*
 * Handles employee sign-in and the switch back to company selection. The UserName and Password
 * setters recheck both fields and enable the login command only when both are non-blank.
 * ValidateUser sends the credentials, this device's push token and a language flag taken from the
 * layout direction. A non-zero EmployeeNo fills AppSettings, saves the encrypted password and
 * login flags in application properties, and messages the main page. ChangeCompany overwrites the
 * stored credentials and company keys, saves them, and messages the company login page. Both
 * handlers set IsBusy and disable buttons while they run, and restore both in finally.
 */
using System;
using System.Windows.Input;
using LanleRa.Controls;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;

namespace LanleRa
{
    public class EmployeeLoginPageViewModel : ObservableObject
    {
        #region Private Instances

        private DataService _service;
        private bool _isBusy;
        private bool _isEnabled;
        private bool _rememberMe;
        private IAdInterstitial adInterstitial;
        private string _userName;
        private string _password;

        #endregion

        #region Constructor

        public EmployeeLoginPageViewModel() : base(true)
        {
            IsBusy = false;
            IsEnabled = false;
            // Remember-me starts checked; its value is saved with the login flags after a
            // successful sign-in.
            RememberMe = true;
            _service = new DataService();
            ValidateUserCommand = new Command(ValidateUser);
            ChangeCompany = new Command(ChangeCompanyCommand);
        }
        #endregion

        #region Methodes
        public ICommand ValidateUserCommand { get; private set; }

        public ICommand ChangeCompany { get; private set; }
        #endregion

        #region Properties

        public string UserName
        {
            get => _userName;
            set
            {
                SetProperty(ref _userName, value);
                // Validation runs after every change to either field, so whichever field is filled
                // in last can enable the button.
                isValidUserNameAndPassword();
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value);
                isValidUserNameAndPassword();
            }
        }

        public bool RememberMe
        {
            get => _rememberMe;
            set => SetProperty(ref _rememberMe, value);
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

        #region Validation Funcation
        /// <summary>
        /// Whitespace counts as blank: UserName "a" with Password " " leaves IsEnabled false, and
        /// only two non-blank values set it true.
        /// </summary>
        private void isValidUserNameAndPassword()
        {
            if (!string.IsNullOrWhiteSpace(UserName) && !string.IsNullOrWhiteSpace(Password))
            {
                if (UserName.Length > 0 && Password.Length > 0)
                {
                    IsEnabled = true;
                }
            }
            else
            {
                IsEnabled = false;
            }
        }

        #endregion
        #region  Command Handlers

        private async void ChangeCompanyCommand()
        {
            try
            {
                IsBusy = true;
                IsEnabled = false;

                // Keys are overwritten with empty strings or false rather than removed, so later
                // reads of these keys still find a value.
                Application.Current.Properties[MessageEvents.Employee_No] = "";
                Application.Current.Properties["Password"] = "";
                Application.Current.Properties[MessageEvents.isLogin] = false;
                Application.Current.Properties[MessageEvents.RememberMe] = false;
                Application.Current.Properties["CompanyApi"] = "";
                Application.Current.Properties["CompanyIdentification"] = "";
                // The cleared values are written to disk before the navigation message is sent.
                await Application.Current.SavePropertiesAsync();
                MessagingCenter.Send<object>(this, MessageEvents.Company_Login_Page);

            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
                IsEnabled = true;
            }

        }

        private async void ValidateUser()
        {
            try
            {
                IsBusy = true;
                IsEnabled = false;
                User userRequest = new User();
                userRequest.UserName = _userName;
                userRequest.Password =_password;
                userRequest.ReCheck = false;
                // The push token of this device is sent along with the credentials.
                userRequest.DeviceToken = CrossFirebasePushNotification.Current.Token;
                // True when the layout is left-to-right, false for the other direction.
                userRequest.IsEnglishLanguage = Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight;

                var employee = await _service.ValidateUser(userRequest);

                // An EmployeeNo of 0 means the credentials were rejected; a null employee would
                // throw here and end in the catch block.
                if (employee.EmployeeNo != 0)
                {
                    AppSettings.employeeNo = employee.EmployeeNo;
                    AppSettings.FullNameA = employee.FullNameA;
                    AppSettings.FullNameE = employee.FullNameE;
                    AppSettings.employee = employee;
                    AppSettings.isLogin = true;
                    AppSettings.UserID = employee.UserID;

                    // Only the password goes through AppSettings.Encrypt; the user id, employee
                    // number and flags are stored as they are.
                    Application.Current.Properties["Password"] = AppSettings.Encrypt(_password);
                    Application.Current.Properties[MessageEvents.UserID] = employee.UserID;
                    Application.Current.Properties[MessageEvents.Employee_No] = employee.EmployeeNo;
                    Application.Current.Properties[MessageEvents.isLogin] = true;
                    Application.Current.Properties[MessageEvents.RememberMe] = RememberMe;
                    await Application.Current.SavePropertiesAsync();

                    // Navigation happens only after the properties have been saved.
                    MessagingCenter.Send<object>(this, MessageEvents.Main_Page);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Wrong Input", "Wrong user name or password", "Ok");
                    NotifyAllPropertiesChanged();

                }
            }
            catch (Exception ex)
            {
                // Every exception, including a malformed or missing server reply, is reported as a
                // connection problem.
                await Application.Current.MainPage.DisplayAlert("Error", "Please check your internet connection", "Ok");
                NotifyAllPropertiesChanged();
            }
            finally
            {                
                IsBusy = false;
                IsEnabled = true;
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
