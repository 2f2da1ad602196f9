using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// The app's own theme for left-to-right cultures; Settings.SetTheme merges it into the
    /// application resources (Theme.Custom).
    /// </summary>
    public class MyAppTheme : ResourceDictionary
    {
        public MyAppTheme()
        {
            Add("BasePageColor", Color.FromHex("#F5F5F5"));
            Add("AccentColor", Color.FromHex("#1565C0"));
            Add("BaseTextColor", Color.FromHex("#212121"));
            Add("IsRtl", false);
        }
    }
}
