/*
 * Loads the view's compiled XAML layout in its constructor and adds no behaviour of its own.
 */
using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomActivityIndicator : ContentView
    {
        public CustomActivityIndicator()
        {
            InitializeComponent();
        }
    }
}
