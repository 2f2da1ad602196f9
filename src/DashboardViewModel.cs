/*
 * Backs the dashboard screen. It splits the shared dashboard list into active request tiles and
 * inquiry tiles, and reports how many three-tile rows each set needs. It also supplies three
 * secondary toolbar entries bound to its language and logout commands. The commands send
 * DataService a User record built from the stored user ID and the Firebase device token, then
 * either swap the language or reset the saved login values and post a MessagingCenter message for
 * a login page. OnCultureChanged raises change notices so the tiles and toolbar are rebuilt, and
 * it sets Language from the layout direction.
 */
using LanleRa.Resx;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    public class DashboardViewModel : ObservableObject
    {
        #region Attributes 
        private Controls.IAdInterstitial adInterstitial;
        private DataService _service;
        #endregion

        #region Properties 
        private string _Language;
        /// <summary>
        /// Within this class, only OnCultureChanged sets this, to either "English" or "Arabic".
        /// </summary>
        public string Language
        {
            get { return _Language; }
            set { SetProperty(ref _Language, value); }
        }
        #endregion

        #region Commands
        public ICommand LanguageCommand { get; internal set; }
        public ICommand LogoutESSCommand { get; internal set; }
        public ICommand LogoutCompanyCommand { get; internal set; }
        #endregion

        #region Constructors
        public DashboardViewModel() : base(true)
        {
            _service = new DataService();
            LanguageCommand = new Command(() => LanguageCommandMethod());
            LogoutESSCommand = new Command(() => LogoutESSCommandMethod());
            LogoutCompanyCommand = new Command(() => LogoutCompanyCommandMethod());
        }

        #endregion

        void LanguageCommandMethod()
        {
            // IsEnglishLanguage is computed from the layout before ChangeLanguage runs: it is true
            // when the current direction is not left-to-right. Password holds the fixed value
            // "changeLanguage" here, not anything the user typed.
            User user = new User()
            {
                Password = "changeLanguage",
                UserName = AppSettings.UserID.ToString(),
                DeviceToken = CrossFirebasePushNotification.Current.Token,
                IsEnglishLanguage = Settings.LayoutDirectionService.LayoutDirection != UXDivers.Artina.Shared.LayoutDirection.LeftToRight,
            };
            // The server is told without waiting for its answer (a failure comes back as false,
            // never thrown). The switch stays out of any async method, whose end would undo the
            // culture it sets.
            _ = _service.UpdateUserLanguage(user);
            RtlSwapHelper.ChangeLanguage();
        }

        async void LogoutESSCommandMethod()
        {
            // The device token is removed on the server first, and the saved login values are
            // reset only after that call completes.
            User user = new User()
            {
                Password = "notifications",
                UserName = AppSettings.UserID.ToString(),
                DeviceToken = CrossFirebasePushNotification.Current.Token
            };
            await _service.DeleteUserToken(user);

            adInterstitial = DependencyService.Get<Controls.IAdInterstitial>();

            // Blanks the stored employee number and password and turns off both login flags. It
            // then saves them and asks for the employee login page through MessagingCenter.
            Application.Current.Properties[MessageEvents.Employee_No] = "";
            Application.Current.Properties["Password"] = "";
            Application.Current.Properties[MessageEvents.isLogin] = false;
            Application.Current.Properties[MessageEvents.RememberMe] = false;
            Application.Current.SavePropertiesAsync();
            MessagingCenter.Send<object>(this, MessageEvents.Employee_Login_Page);
        }
        async void LogoutCompanyCommandMethod()
        {
            User user = new User()
            {
                Password = "notifications",
                UserName = AppSettings.UserID.ToString(),
                DeviceToken = CrossFirebasePushNotification.Current.Token
            };
            await _service.DeleteUserToken(user);

            // This is the same reset as the employee logout, plus the stored company API value and
            // company identification, and it requests the company login page instead.
            Application.Current.Properties[MessageEvents.Employee_No] = "";
            Application.Current.Properties["Password"] = "";
            Application.Current.Properties[MessageEvents.isLogin] = false;
            Application.Current.Properties[MessageEvents.RememberMe] = false;
            Application.Current.Properties["CompanyApi"] = "";
            Application.Current.Properties["CompanyIdentification"] = "";
            Application.Current.SavePropertiesAsync();
            MessagingCenter.Send<object>(this, MessageEvents.Company_Login_Page);
        }

        public string AdUnitId
        {
            get
            {
                // The value depends on Device.RuntimePlatform, and any platform other than iOS or
                // Android gets null.
                if (Device.RuntimePlatform == "iOS")
                {
                    return "YOUR_IOS_AD_UNIT_ID";
                }
                else if(Device.RuntimePlatform == "Android")
                {
                    return "YOUR_ANDROID_AD_UNIT_ID";
                }
                return null;
            }
        }

        public int requestsRowCount
        {
            // Three tiles fit in a row, rounded up: 7 request items give ceil(7 / 3.0) = 3 rows,
            // and an empty list gives 0. Each read rebuilds RequestItems.
            get { return (int)Math.Ceiling(RequestItems.Count / 3.0); }
        }
        public int inquiryRowCount
        {
            get { return (int)Math.Ceiling(InquiryItems.Count / 3.0); }
        }

        /// <summary>
        /// Builds a new list on every get, keeping DashboardList order and taking only active items
        /// with Category 0. InquiryItems does the same for Category 1.
        /// </summary>
        public List<Dashboard> RequestItems
        {
            get
            {
                var list = new List<Dashboard>();

                foreach (var item in InitializeDashboard.DashboardList)
                {
                    if (item.Active && item.Category == 0)
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
        }
        public List<Dashboard> InquiryItems
        {
            get
            {
                var list = new List<Dashboard>();

                foreach (var item in InitializeDashboard.DashboardList)
                {
                    if (item.Active && item.Category == 1)
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
        }
        public List<ToolbarItem> ToolbarItems
        {
            get
            {
                var list = new List<ToolbarItem>();

                // Texts are read from AppResources on each get, so entries rebuilt after a culture
                // change show the new language.
                list.Add(new ToolbarItem { Text = AppResources.Language, Command = LanguageCommand, Order = ToolbarItemOrder.Secondary });
                list.Add(new ToolbarItem { Text = AppResources.LogoutESS, Command = LogoutESSCommand, Order = ToolbarItemOrder.Secondary });
                list.Add(new ToolbarItem { Text = AppResources.LogoutCompany, Command = LogoutCompanyCommand, Order = ToolbarItemOrder.Secondary });

                return list;
            }
        }
        protected override void OnCultureChanged(CultureInfo culture)
        {
            // These getters rebuild their results on each read, so these notices are what make
            // bound views pick up the new lists and texts.
            NotifyPropertyChanged(nameof(RequestItems));
            NotifyPropertyChanged(nameof(InquiryItems));
            NotifyPropertyChanged(nameof(ToolbarItems));

            // Any direction other than left-to-right is reported as Arabic.
            if (Settings.LayoutDirectionService.LayoutDirection == UXDivers.Artina.Shared.LayoutDirection.LeftToRight)
                Language = "English";
            else
                Language = "Arabic";
        }
    }
}
