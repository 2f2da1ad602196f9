/*
 * Shows the about page, compiled from XAML, bound to a new AboutUsPageViewModel each time it is
 * created.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsPage : ContentPage
    {
        public AboutUsPage()
        {
            InitializeComponent();
            BindingContext = new AboutUsPageViewModel();
        }
    }
}
