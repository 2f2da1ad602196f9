/*
 * Supplies a fixed list of dashboard image file names, built on the first read of
 * DashboardImagesList and then returned from a static field. Initialize only creates a
 * culture-change notifier and attaches no handler, so the list is never rebuilt.
 */
using System.Collections.Generic;
using UXDivers.Artina.Shared;

namespace LanleRa
{
    /// <summary>
    /// Dashboard image data.
    /// </summary>
    public static class InitializeData
    {

        static CultureChangeNotifier _notifier;

        /// <summary>
        /// Initialize.
        /// </summary>
        public static void Initialize()
        {
            _notifier = new CultureChangeNotifier();
        }

        private static List<string> _dashboardImagesList;

        /// <summary>
        /// Gets the dashboard images list.
        /// </summary>
        /// <value>The dashboard images list.</value>
        public static List<string> DashboardImagesList
        {
            get
            {
                // After the first read every caller gets the same list instance, so a change one
                // caller makes to it is seen by all later callers.
                if (_dashboardImagesList == null)
                {
                    _dashboardImagesList = InitDashboardImagesList();
                }
                return _dashboardImagesList;
            }
        }

        private static List<string> InitDashboardImagesList()
        {
            return new List<string>
            {
                   "home.png","my_profile.png","pay_slip.png","certificate_request.png","leave_request.png",
                   "my_employees.png", "request_to_HRD.png","sick_leave.png","unpaid_leave.png","time_attendance.png","Setting.png",           
                   "leave_balance.png","leave_history.png","passport_release.jpeg","permission_request.png","officialduty_request.png"
            };
        }
    }
}
