/*
 * Builds the page from its compiled XAML, then gives it a fresh EmployeeLeaveBalanceViewModel as
 * the binding source.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeLeaveBalance : ContentPage
    {
        public EmployeeLeaveBalance()
        {
            InitializeComponent();
            BindingContext = new EmployeeLeaveBalanceViewModel();
        }
    }
}
