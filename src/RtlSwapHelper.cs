/*
 * Switches the app between left-to-right and right-to-left presentation and builds the dashboard
 * site map. Settings fetches the culture and layout-direction services once from DependencyService
 * and keeps the supported cultures. It applies a theme by merging a resource dictionary type
 * chosen from the theme and the direction. RtlSwapHelper adds a toolbar item that switches to the
 * first supported culture of the other direction, or only flips the theme's direction when no such
 * culture exists. Settings.Initialize must run first, because the supported-culture array stays
 * null until then and both the support checks and the swap setup read it.
 */
using System;
using System.Linq;
using UXDivers.Artina.Shared;
using Settings = LanleRa.Settings;
using System.Globalization;
using XDeviceOrientation = UXDivers.Artina.Shared.Orientation;
using XForms = Xamarin.Forms;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// All state is static and shared by every caller. The toolbar item exists only after
    /// Initialize; calling Initialize again adds another item and another event subscription, while
    /// the field keeps only the newest item.
    /// </summary>
    public static class RtlSwapHelper
    {
        private static ToolbarItem _SwapToolbarItem;
        /// <summary>
        /// These hold the culture name to switch to for each direction. Either stays null when no
        /// supported culture has that direction, which sends the swap to the theme-only fallback.
        /// </summary>
        private static string _ltrCulture, _rtlCulture;

        /// <summary>
        /// Adds the swap item to the given page, works out the culture pair, labels the item, and
        /// then wires up the tap and the layout-direction event.
        /// </summary>
        public static void Initialize(XForms.Page mainPage)
        {
            _SwapToolbarItem = new XForms.ToolbarItem();
            mainPage.ToolbarItems.Add(_SwapToolbarItem);

            var currentCulture = Settings.CultureService.CurrentCulture;
            var direction = Settings.LayoutDirectionService.ReadCultureLayoutDirection(currentCulture);
            // Takes the first supported culture, in the order passed to Settings.Initialize, whose
            // direction differs from the current one. Example: with en and ar supported, current
            // culture ar, and the service reading ar as right-to-left, this sets _rtlCulture to ar
            // and _ltrCulture to en.
            var notCurrentCulture = Settings.SupportedCultures.FirstOrDefault(x =>
                Settings.LayoutDirectionService.ReadCultureLayoutDirection(x) != direction);
            if (direction == LayoutDirection.LeftToRight)
            {
                _ltrCulture = currentCulture?.Name;
                _rtlCulture = notCurrentCulture?.Name;
            }
            else
            {
                _rtlCulture = currentCulture?.Name;
                _ltrCulture = notCurrentCulture?.Name;
            }

            // Labels the item before any handler is attached, so it shows the right code from the
            // start.
            UpdateItem();

            _SwapToolbarItem.Clicked += (sender, args) => { SwapDirection(); };

            // Keeps the label in step when the direction changes through other paths, such as a
            // theme switch or ChangeLanguage.
            Settings.LayoutDirectionService.LayoutDirectionChanged += LayoutDirectionChanged;
        }
        
        /// <summary>
        /// Repeats the culture-pair lookup from Initialize against the current culture, performs
        /// the same switch as a tap, and then rebuilds the site map. It does not relabel the
        /// toolbar item itself; the layout-direction handler does that.
        /// </summary>
        public static void ChangeLanguage()
        {
            var currentCulture = Settings.CultureService.CurrentCulture;
            var direction = Settings.LayoutDirectionService.ReadCultureLayoutDirection(currentCulture);
            var notCurrentCulture = Settings.SupportedCultures.FirstOrDefault(x =>
                Settings.LayoutDirectionService.ReadCultureLayoutDirection(x) != direction);
            if (direction == LayoutDirection.LeftToRight)
            {
                _ltrCulture = currentCulture?.Name;
                _rtlCulture = notCurrentCulture?.Name;
            }
            else
            {
                _rtlCulture = currentCulture?.Name;
                _ltrCulture = notCurrentCulture?.Name;
            }


            // Fallback when no supported culture has the other direction: keeps the culture and
            // the current theme and only flips the direction. It passes isRtl true while the
            // layout is left-to-right. Example: with only en supported, a tap loads the
            // right-to-left variant of the current theme.
            if (_rtlCulture == null || _ltrCulture == null)
            {
                Settings.SetTheme(Settings.ReadCurrentTheme(),
                    Settings.LayoutDirectionService.LayoutDirection == LayoutDirection.LeftToRight);
            }
            else
            {
                // While the layout is left-to-right the right-to-left culture is chosen, and the
                // reverse otherwise. SetCulture does nothing for a name outside the supported
                // list.
                if (Settings.LayoutDirectionService.LayoutDirection == LayoutDirection.LeftToRight)
                    Settings.SetCulture(_rtlCulture);
                else
                    Settings.SetCulture(_ltrCulture);
            }

            // Replaces AppSettings.SiteMap after the switch; this call blocks on the site-map
            // service inside InitializeSiteMap.
            Settings.InitializeSiteMap();
        }

        /// <summary>
        /// Tap handler. It uses the culture pair cached by Initialize or by the last
        /// ChangeLanguage, not a fresh lookup.
        /// </summary>
        private static void SwapDirection()
        {
            if (_rtlCulture == null || _ltrCulture == null)
            {
                Settings.SetTheme(Settings.ReadCurrentTheme(),
                    Settings.LayoutDirectionService.LayoutDirection == LayoutDirection.LeftToRight);
            }
            else
            {
                if (Settings.LayoutDirectionService.LayoutDirection == LayoutDirection.LeftToRight)
                    Settings.SetCulture(_rtlCulture);
                else
                    Settings.SetCulture(_ltrCulture);
            }

            // SetTheme defers its work through Device.BeginInvokeOnMainThread, so the direction
            // may not have flipped yet at this point. The LayoutDirectionChanged handler relabels
            // the item once it does.
            UpdateItem();
        }

        /// <summary>
        /// Shows AR while the layout is left-to-right and EN otherwise, whatever culture names were
        /// found. This throws if Initialize has not created the item.
        /// </summary>
        private static void UpdateItem()
        {
            _SwapToolbarItem.Text = Settings.LayoutDirectionService.LayoutDirection == LayoutDirection.LeftToRight
                ? "AR"
                : "EN";
        }

        /// <summary>
        /// Only relabels the item; the cached culture pair is not recomputed.
        /// </summary>
        private static void LayoutDirectionChanged(object sender, EventArgs e)
        {
            UpdateItem();
        }
    }

    /// <summary>
    /// Static holder for the culture and layout services, the supported cultures and the theme
    /// logic. Each service instance is cached after its first use.
    /// </summary>
    public static class Settings
    {
        private static ICultureService _CultureService;
        private static ILayoutDirectionService _LayoutDirectionService;
        private static CultureInfo[] _SupportedCultures;

        /// <summary>
        /// InitializeSiteMap colours every tile with index 5 of this array.
        /// </summary>
        private static string[] _categoriesColors =
        {
            "#921243",
            "#B31250",
            "#CD195E",
            "#56329A",
            "#6A40B9",
            "#7C4ECD",
            "#525ABB",
            "#5F7DD4",
            "#7B96E5"
        };

        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<CultureInfo> SupportedCultures => _SupportedCultures;

        /// <summary>
        /// Builds the dashboard tiles in a fixed order and publishes them as AppSettings.SiteMap.
        /// Waiting on the service task with Result blocks the caller, and a failed call surfaces as
        /// an AggregateException.
        /// </summary>
        public static void InitializeSiteMap()
        {
            // The result is indexed by tile id. Twelve ids are read directly, and if this is a
            // Dictionary, a missing one throws KeyNotFoundException before SiteMap is touched.
            var dashboardActiveResult = new DataService().GetCompanySiteMap().Result;
            var dashboardSiteMapResult = new System.Collections.Generic.List<Dashboard>();
            // Category is 1 for ids 109, 54, 64, 59 and 58 and 0 for every other tile, including
            // 164. Image indexes follow the tile order but skip 5, 10 and 13.
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 109,
                Name = Resx.AppResources.StringProfile,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[1],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[1],
                InnerPage = typeof(EmployeeProfile),
                Active = dashboardActiveResult[109],
                Category = 1
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 54,
                Name = Resx.AppResources.StringPaySlip,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[2],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[2],
                InnerPage = typeof(EmployeeSalarySlip),
                Active = dashboardActiveResult[54],
                Category = 1
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 95,
                Name = Resx.AppResources.StringCertificateRequest,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[3],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[3],
                InnerPage = typeof(CertificateRequest),
                Active = dashboardActiveResult[95],
                Category = 0
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 13,
                Name = Resx.AppResources.StringAnnualLeaveRequest,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[4],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[4],
                InnerPage = typeof(AnnualLeaveRequest),
                Active = dashboardActiveResult[13],
                Category = 0
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 37,
                Name = Resx.AppResources.StringRequestToHRD,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[6],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[6],
                InnerPage = typeof(OtherHumanResourceRequest),
                Active = dashboardActiveResult[37],
                Category = 0
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 15,
                Name = Resx.AppResources.StringSickLeave,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[7],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[7],
                InnerPage = typeof(SickLeaveRequest),
                Active = dashboardActiveResult[15],
                Category = 0
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 16,
                Name = Resx.AppResources.StringOtherLeave,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[8],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[8],
                InnerPage = typeof(OtherLeaveRequest),
                Active = dashboardActiveResult[16],
                Category = 0
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 64,
                Name = Resx.AppResources.StringTimeAttendance,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[9],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[9],
                InnerPage = typeof(EmployeeAttendance),
                Active = dashboardActiveResult[64],
                Category = 1
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 59,
                Name = Resx.AppResources.StringLeaveBalance,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[11],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[11],
                InnerPage = typeof(EmployeeLeaveBalance),
                Active = dashboardActiveResult[59],
                Category = 1
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 58,
                Name = Resx.AppResources.StringLeaveHistory,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[12],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[12],
                InnerPage = typeof(EmployeeLeaveHistory),
                Active = dashboardActiveResult[58],
                Category = 1
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 51,
                Name = Resx.AppResources.StringPermissionRequests,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[14],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[14],
                InnerPage = typeof(PermissionRequest),
                Active = dashboardActiveResult[51],
                Category = 0
            });
            dashboardSiteMapResult.Add(new Dashboard
            {
                Id = 52,
                Name = Resx.AppResources.OfficialDutyRequestString,
                BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                BackgroundImage = InitializeData.DashboardImagesList[15],
                Badge = 1,
                Icon = InitializeData.DashboardImagesList[15],
                InnerPage = typeof(OfficialDutyRequest),
                Active = dashboardActiveResult[52],
                Category = 0
            });
            // Id 164 is the only tile checked with ContainsKey, so it is added only when the
            // service reports it. It reuses image index 9, the same image as id 64.
            if (dashboardActiveResult.ContainsKey(164))
            {
                dashboardSiteMapResult.Add(new Dashboard
                {
                    Id = 164,
                    Name = Resx.AppResources.AttendanceRequestString,
                    BackgroundColor = Xamarin.Forms.Color.FromHex(_categoriesColors[5]),
                    BackgroundImage = InitializeData.DashboardImagesList[9],
                    Badge = 1,
                    Icon = InitializeData.DashboardImagesList[9],
                    InnerPage = typeof(AttendanceRequest),
                    Active = dashboardActiveResult[164],
                    Category = 0
                });
            }

            // Assigned only once the list is complete, so SiteMap holds either the previous list
            // or the full new one.
            AppSettings.SiteMap = dashboardSiteMapResult;

        }
        public static ICultureService CultureService
        {
            // Fetches the service on first use and caches it. On every read it sets the current
            // culture's short date pattern to day/month/four-digit year, so the pattern is applied
            // again after a culture change.
            get
            {
                //Get CultureService instance only once
                if (_CultureService == null)
                {
                    // GlobalInstance returns the shared locator instance instead of creating a new
                    // one.
                    _CultureService = Xamarin.Forms.DependencyService
                        .Get<ICultureServiceLocator>(DependencyFetchTarget.GlobalInstance).Service;
                }
                _CultureService.CurrentCulture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
                return _CultureService;
            }
        }

        public static ILayoutDirectionService LayoutDirectionService
        {
            // Same lazy, cached fetch as CultureService, but without the date-pattern adjustment.
            get
            {
                //Get LayoutDirectionService instance only once
                if (_LayoutDirectionService == null)
                {
                    _LayoutDirectionService = Xamarin.Forms.DependencyService
                        .Get<ILayoutDirectionServiceLocator>(DependencyFetchTarget.GlobalInstance).Service;
                }

                return _LayoutDirectionService;
            }
        }

        /// <summary>
        /// Each name becomes a CultureInfo, so an unknown name throws CultureNotFoundException. The
        /// change handler is added on every call, so calling this twice makes each culture change
        /// apply the theme twice.
        /// </summary>
        public static void Initialize(params string[] supportedCultures)
        {
            _SupportedCultures = supportedCultures.Select(x => new CultureInfo(x)).ToArray();
            CultureService.CurrentCultureChanged += (sender, args) => { UpdateThemeForCulture(args.NewCulture); };
            var ci = CultureService.CurrentCulture;
            // An unsupported current culture falls back to en. This takes effect only if en is in
            // the supported list; otherwise the culture is not changed and no theme is applied.
            if (!IsCultureSupported(ci))
            {
                SetCulture("en");
            }
            else
            {
                // For a supported culture, the current theme is applied again in that culture's
                // direction.
                UpdateThemeForCulture(ci);
            }
        }

        /// <summary>
        /// A name outside the supported list is ignored without error, while a name the CultureInfo
        /// constructor does not know throws.
        /// </summary>
        public static void SetCulture(string culture)
        {
            var ci = new CultureInfo(culture);
            if (IsCultureSupported(ci))
            {
                // Replaces the culture's date formats with a new, writable DateTimeFormatInfo that
                // carries invariant-culture formats. The CultureService getter then sets
                // dd/MM/yyyy on it.
                ci.DateTimeFormat = new DateTimeFormatInfo();
                // The theme follows through the CurrentCultureChanged handler added in Initialize,
                // when the service raises that event.
                CultureService.SimulateCultureChange(ci);
            }
        }

        /// <summary>
        /// Applies the given theme again in the current direction.
        /// </summary>
        public static void SetTheme(Theme theme)
        {
            SetTheme(theme, LayoutDirectionService.LayoutDirection == LayoutDirection.RightToLeft);
        }

        /// <summary>
        /// Device.BeginInvokeOnMainThread queues the work for the UI thread, so callers can return
        /// before the dictionary and the direction change.
        /// </summary>
        public static void SetTheme(Theme theme, bool isRtl)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Selects one of eight dictionary types by theme and direction. Any value other
                // than Dark, Enterprise or Light, such as Custom, uses the MyAppTheme pair.
                switch (theme)
                {
                    case Theme.Dark:
                        if (!isRtl)
                            Xamarin.Forms.Application.Current.Resources.MergedWith = typeof(GrialDarkTheme);
                        else
                            Xamarin.Forms.Application.Current.Resources.MergedWith = typeof(GrialDarkRtlTheme);
                        break;
                    case Theme.Enterprise:
                        if (!isRtl)
                            Xamarin.Forms.Application.Current.Resources.MergedWith = typeof(GrialEnterpriseTheme);
                        else
                            Xamarin.Forms.Application.Current.Resources.MergedWith = typeof(GrialEnterpriseRtlTheme);
                        break;
                    case Theme.Light:
                        if (!isRtl)
                            Xamarin.Forms.Application.Current.Resources.MergedWith = typeof(GrialLightTheme);
                        else
                            Xamarin.Forms.Application.Current.Resources.MergedWith = typeof(GrialLightRtlTheme);
                        break;
                    default:
                        if (!isRtl)
                            Xamarin.Forms.Application.Current.Resources.MergedWith = typeof(MyAppTheme);
                        else
                            Xamarin.Forms.Application.Current.Resources.MergedWith = typeof(MyAppRtlTheme);
                        break;
                }

                // Runs after the dictionary swap. RtlSwapHelper relabels its item from this
                // service's LayoutDirectionChanged event.
                LayoutDirectionService.SimulateLayoutDirectionChange(isRtl
                    ? LayoutDirection.RightToLeft
                    : LayoutDirection.LeftToRight);
            });
        }

        /// <summary>
        /// Maps the merged dictionary type back to a theme and ignores direction, so both dark
        /// types give Dark. A null value, the MyAppTheme pair or any other type gives Custom.
        /// SetTheme's default branch maps Custom back to the MyAppTheme pair, so reading a theme
        /// and applying it again keeps the same pair.
        /// </summary>
        public static Theme ReadCurrentTheme()
        {
            var theme = Xamarin.Forms.Application.Current.Resources.MergedWith;
            if (theme != null)
            {
                if (theme == typeof(GrialLightTheme) || theme == typeof(GrialLightRtlTheme))
                    return Theme.Light;
                if (theme == typeof(GrialDarkTheme) || theme == typeof(GrialDarkRtlTheme))
                    return Theme.Dark;
                if (theme == typeof(GrialEnterpriseTheme) || theme == typeof(GrialEnterpriseRtlTheme))
                    return Theme.Enterprise;
            }

            return Theme.Custom;
        }

        /// <summary>
        /// Keeps the current theme and switches to the variant for the culture's direction. An
        /// unsupported culture leaves the theme unchanged.
        /// </summary>
        private static void UpdateThemeForCulture(CultureInfo ci)
        {
            if (IsCultureSupported(ci))
            {
                var direction = LayoutDirectionService.ReadCultureLayoutDirection(ci);
                SetTheme(ReadCurrentTheme(), direction == LayoutDirection.RightToLeft);
            }
        }

        private static bool IsCultureSupported(CultureInfo ci)
        {
            // A culture matches a supported one by its own name or its parent's name: with ar
            // supported, ar-SA matches through its parent. Matching never goes from parent to
            // child, so supporting only en-US does not accept en.
            return _SupportedCultures.Any(x => x.Name == ci.Name || x.Name == ci.Parent.Name);
        }
    }
}
