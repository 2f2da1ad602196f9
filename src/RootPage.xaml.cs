using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RootPage : FlyoutPage
    {
        /// <summary>
        /// The dashboard opens inside a navigation page; the main menu is handed that page's
        /// Navigation, so the pages it opens are pushed over the dashboard.
        /// </summary>
        public RootPage()
        {
            InitializeComponent();
            // Both sign-in paths (login and stored login) end here, so the dashboard's site map is
            // read from the company server before the dashboard reads it.
            Settings.InitializeSiteMap();
            var detail = NavigationPageHelper.Create(new DashboardPage());
            Detail = detail;
            Flyout = new MainMenuPage(detail.Navigation);
            // A page pushed from the menu closes the menu.
            detail.Pushed += (sender, e) => IsPresented = false;
        }
    }
}
