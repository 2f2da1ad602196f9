/*
 * Builds the page from its compiled XAML, then gives it a fresh EmployeeLeaveHistoryViewModel as
 * the binding source.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeLeaveHistory : ContentPage
    {
        public EmployeeLeaveHistory()
        {
            InitializeComponent();
            BindingContext = new EmployeeLeaveHistoryViewModel();
        }
    }
}
