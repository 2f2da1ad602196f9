using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    /// <summary>
    /// One main menu row: the caption of an InitializeMainMenuItems entry.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuItemTemplate : ContentView
    {
        public MainMenuItemTemplate()
        {
            InitializeComponent();
        }
    }
}
