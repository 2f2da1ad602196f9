/*
 * Builds the page from its compiled XAML, then gives it a fresh EmployeeLoginPageViewModel as the
 * binding source.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeLoginPage : ContentPage
    {
        public EmployeeLoginPage()
        {
            InitializeComponent();
            BindingContext = new EmployeeLoginPageViewModel();
        }
    }
}
