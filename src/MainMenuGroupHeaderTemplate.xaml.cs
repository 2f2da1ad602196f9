using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    /// <summary>
    /// The heading of a main menu group: the SampleGroup name.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuGroupHeaderTemplate : ContentView
    {
        public MainMenuGroupHeaderTemplate()
        {
            InitializeComponent();
        }
    }
}
