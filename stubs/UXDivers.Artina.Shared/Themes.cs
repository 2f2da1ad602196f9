// Stand-in for the Grial kit's theme dictionaries, set through ResourceDictionary.MergedWith.
using Xamarin.Forms;

namespace UXDivers.Artina.Shared
{
    /// <summary>
    /// Empty, unlike the kit's theme dictionaries.
    /// </summary>
    public class GrialLightTheme : ResourceDictionary
    {
    }

    public class GrialLightRtlTheme : ResourceDictionary
    {
    }

    public class GrialDarkTheme : ResourceDictionary
    {
    }

    public class GrialDarkRtlTheme : ResourceDictionary
    {
    }

    public class GrialEnterpriseTheme : ResourceDictionary
    {
    }

    public class GrialEnterpriseRtlTheme : ResourceDictionary
    {
    }
}
