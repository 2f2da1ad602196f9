/*
 * Shows the company login page, compiled from XAML, bound to a new CompanyLoginPageViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompanyLoginPage : ContentPage
    {
        public CompanyLoginPage()
        {
            InitializeComponent();
            BindingContext = new CompanyLoginPageViewModel();
        }
    }
}
