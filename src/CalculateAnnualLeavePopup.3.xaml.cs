using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class CalculateAnnualLeavePopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        public CalculateAnnualLeavePopup()
        {
            // Loads the compiled XAML layout; named controls are null until then.
            InitializeComponent();
        }
    }
}
