/*
 * Shows a web address on a full-page WebView, built in code after the page's XAML loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public WebViewPage (string url)
        {
			InitializeComponent ();
            // Assigning a string to Source is converted by Xamarin.Forms into a URL web source.
            var webview = new WebView
            {
                Source = url,
                MinimumWidthRequest = 200,
                MinimumHeightRequest = 200,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var content = new StackLayout();
            // Set after InitializeComponent, this replaces any content the XAML gave the page.
            Content = content;
            content.Children.Add(webview);
            content.HorizontalOptions = LayoutOptions.FillAndExpand;
            content.VerticalOptions = LayoutOptions.FillAndExpand;
        }
    }
}
