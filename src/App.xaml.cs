/*
 * Chooses the app's first page from values kept in Application.Properties. A saved company
 * identification is checked through DataService, and the company's API address and advert flag are
 * copied into both Properties and AppSettings. Saved employee credentials are then re-checked to
 * decide between RootPage and the login pages. MessagingCenter messages let other code replace the
 * root page later, and OnStart subscribes the device to the "general" push topic.
 */
using LanleRa.Resx;
using Plugin.FirebasePushNotification;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
	{
	    public Page rootPage;
        private DataService dataService = new DataService();
		public App ()
		{
			InitializeComponent();
			Resources["DefaultStringResources"] = new AppResources();
			Settings.Initialize("en", "ar");
			InitializeData.Initialize();
			InitializeMainMenu.Initialize();
			InitializeDashboard.Initialize();
			// GetMainPage waits synchronously on its network calls, so the constructor does not
			// finish until the first page has been chosen.
			MainPage = GetMainPage();

			// These handlers take any sender typed as Object, and each one replaces MainPage
			// completely instead of pushing onto the current navigation stack.
			MessagingCenter.Subscribe<Object>(this, MessageEvents.Company_Login_Page, SetCompanyLoginPageAsRootPage);
			MessagingCenter.Subscribe<Object>(this, MessageEvents.Employee_Login_Page, SetEmployeeLoginPageAsRootPage);
			MessagingCenter.Subscribe<Object>(this, MessageEvents.Main_Page, SetMainPageAsRootPage);

        }

		protected override void OnStart()
		{
			CrossFirebasePushNotification.Current.Subscribe("general");
			// Handle when your app starts
			CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
			{
			};

			CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
			{
				try
				{
					if (p.Data.ContainsKey("body"))
					{
						Device.BeginInvokeOnMainThread(() =>
						{ });
					}
				}
				catch (System.Exception)
				{
				}
			};

			CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
			{
				foreach (var data in p.Data)
				{
				}

				if (!string.IsNullOrEmpty(p.Identifier))
				{
					Device.BeginInvokeOnMainThread(() => { });

				}
				else
				{
					if (p.Data.ContainsKey("color"))
					{
						Device.BeginInvokeOnMainThread(() => { });

					}
					else if (p.Data.ContainsKey("aps.alert.title"))
					{
						// Handle if message came from the default Apns
						Device.BeginInvokeOnMainThread(() => { });
					}
				}
			};

			CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
			{
				if (!string.IsNullOrEmpty(p.Identifier))
				{
					foreach (var data in p.Data)
					{
					}
				}
			};

			CrossFirebasePushNotification.Current.OnNotificationDeleted += (s, p) =>
			{
			};
		}



		public Page GetMainPage() {


			// A missing key reads back as an empty string, so a first launch goes straight to the
			// company login page.
			if (!string.IsNullOrWhiteSpace(CompanyIdentification))
			{
				Company company = new Company();
				company.CompanyIdentification = CompanyIdentification;
                Task<Company> taskCompany = dataService.ValidateCompany(company);
				// Reading Result blocks until validation finishes, and a CompanyId of 0 marks a
				// company that was not accepted.
				if (taskCompany.Result.CompanyId != 0)
				{
					CompanyApi = taskCompany.Result.CompanyApi;
					AppSettings.CompanyApi = CompanyApi;
					ShowAdvertisment = taskCompany.Result.ShowAdvertisment;
					AppSettings.ShowAdvertisment= ShowAdvertisment;
					// Credentials are re-checked only when both IsLogin and RememberMe are stored
					// as true. For example, IsLogin true with RememberMe false still returns the
					// employee login page.
					if (!IsLogin || !RememberMe)
					{
						return new NavigationPage(new EmployeeLoginPage());
					}
					else
					{
						if (ValidateUser().Result)
						{
							return new RootPage();
						}
						else {
							return new NavigationPage(new EmployeeLoginPage());
						}
					}

				}
				else {
					return new NavigationPage(new CompanyLoginPage());
				}
			}
			else {
				return new NavigationPage(new CompanyLoginPage());
			}


		}



		/// <summary>
		/// Rebuilds the login request from the stored employee number and the decrypted stored
		/// password, and marks it as a re-check. A left-to-right layout is sent as English.
		/// ConfigureAwait(false) lets the continuation run without the context that GetMainPage is
		/// blocking on.
		/// </summary>
		private async Task<bool> ValidateUser() {
            User user = new User();
			user.UserName = EmployeeNo;
			user.Password =AppSettings.Decrypt(Password);
			user.ReCheck = true;
			user.DeviceToken = CrossFirebasePushNotification.Current.Token;
			user.IsEnglishLanguage = Settings.LayoutDirectionService.LayoutDirection== UXDivers.Artina.Shared.LayoutDirection.LeftToRight;
			Employee employee = await dataService.ValidateUser(user).ConfigureAwait(false);
			// An EmployeeNo of 0 means the server rejected the user. On success, the login state
			// is written to AppSettings rather than to Properties.
			if (employee.EmployeeNo!=0)
			{
				AppSettings.employeeNo = employee.EmployeeNo;
				AppSettings.FullNameA = employee.FullNameA;
				AppSettings.FullNameE = employee.FullNameE;
				AppSettings.employee = employee;
				AppSettings.UserID = employee.UserID;
				AppSettings.isLogin = true;
				return true;
			}
			else
			{
				
				return false;
			}
		}


		private void SetEmployeeLoginPageAsRootPage(Object sender)
		{
			MainPage = new NavigationPage(new EmployeeLoginPage());

		}

		private void SetCompanyLoginPageAsRootPage(Object sender)
		{
			MainPage = new NavigationPage(new CompanyLoginPage());

		}

		private void SetMainPageAsRootPage(Object sender)
		{
			// Keeps the new RootPage in the public rootPage field so other code can reach it.
			rootPage = new RootPage();
			MainPage = rootPage;		}



		/// <summary>
		/// Each of these properties wraps one key in the persisted Properties dictionary. A missing
		/// key yields an empty string, or false for the flags.
		/// </summary>
		public string CompanyIdentification
		{
			get
			{
				if (Properties.ContainsKey("CompanyIdentification"))
				{
					return Properties["CompanyIdentification"].ToString();
				}
				else
				{
					return "";
				}
			}
			set
			{
				Properties["CompanyIdentification"] = value;
			}
		}


		public string CompanyApi
		{
			get
			{
				if (Properties.ContainsKey("CompanyApi"))
				{
					return Properties["CompanyApi"].ToString();
				}
				else
				{
					return "";
				}
			}
			set
			{
				Properties["CompanyApi"] = value;
			}
		}

		public bool ShowAdvertisment
		{
			get
			{
				// A stored bool is read back through ToString and TryParse, so a missing or
				// unparseable value gives false.
				bool show = false;

				if (Properties.ContainsKey("ShowAdvertisment"))
				{
					bool.TryParse(Properties["ShowAdvertisment"].ToString(), out show);

				}
				return show;

			}
			set
			{
				Properties["ShowAdvertisment"] = value;
			}
		}


		public string EmployeeNo
		{
			get
			{
				// The key comes from MessageEvents, so any code that writes the employee number
				// must use the same constant.
				if (Properties.ContainsKey(MessageEvents.Employee_No))
				{
					return Properties[MessageEvents.Employee_No].ToString();
				}
				else
				{
					return "";
				}
			}
			set
			{
				Properties[MessageEvents.Employee_No] = value;
			}
		}

		
		public string Password
		{
			get
			{
				if (Properties.ContainsKey("Password"))
				{
					return Properties["Password"].ToString();
				}
				else
				{
					return "";
				}
			}
			set
			{
				Properties["Password"] = value;
			}
		}

		
		
		

		public bool IsLogin
		{
			get
			{
				bool  isLogin = false;

				if (Properties.ContainsKey(MessageEvents.isLogin))
				{
					bool.TryParse(Properties[MessageEvents.isLogin].ToString(), out isLogin);

				}
				return isLogin;

			}
			set
			{
				Properties[MessageEvents.isLogin] = value;
			}
		}

		/// <summary>
		/// RememberMe has no setter here, so its value is only read from whatever was stored under
		/// the MessageEvents.RememberMe key.
		/// </summary>
		public bool RememberMe
		{
			get
			{
				bool rememberMe = false;
				if (Properties.ContainsKey(MessageEvents.RememberMe))
					bool.TryParse(Properties[MessageEvents.RememberMe].ToString(), out rememberMe);
				return rememberMe;
			}
		}

	}
}
