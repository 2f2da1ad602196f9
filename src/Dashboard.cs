/*
 * Defines the Dashboard tile record and a static holder for the tile list.
 * InitializeDashboard.DashboardList rebuilds the list from AppSettings.SiteMap on every read
 * rather than caching it, and Initialize subscribes a culture-change handler that rebuilds it as
 * well.
 */
using System;
using System.Collections.Generic;
using UXDivers.Artina.Shared;
using Xamarin.Forms;

namespace LanleRa
{
  public  class Dashboard
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public Color BackgroundColor { get; set; }

        public string BackgroundImage { get; set; }

        /// <summary>
        /// Holds a page Type, not an instance of that page.
        /// </summary>
        public Type InnerPage { get; set; }

        public string Icon { get; set; }

        public int Badge { get; set; }

        public bool Active { get; set; }
        public int Category { get; set; }

    }
        public static class InitializeDashboard
    {
        static CultureChangeNotifier _notifier;

        /// <summary>
        /// Initialize.
        /// </summary>
        public static void Initialize()
        {
            _notifier = new CultureChangeNotifier();
            _notifier.CultureChanged += (sender, args) =>
            {
                InitDashboard();
            };
        }

        private static List<Dashboard> _dashboardList;

        public static List<Dashboard> DashboardList
        {
            get
            {
                // Because the list is rebuilt here on each read, a caller always gets whatever
                // AppSettings.SiteMap yields at that moment.
                InitDashboard();
                return _dashboardList;
            }
        }

       

        /// <summary>
        /// Inits the dashboard list.
        /// </summary>
        public static void InitDashboard()
        {
            _dashboardList = CreateDashboard();
        }



        public static List<Dashboard> CreateDashboard()
        {
            return AppSettings.SiteMap;
        }
    }   

    
}
