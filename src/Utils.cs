using System.Globalization;
using LanleRa.Resx;

namespace BLL
{
    public static class Utils
    {
        /// <summary>
        /// The text of a resource key in the current UI culture, or the key when there is none.
        /// </summary>
        public static string Translate(string key)
        {
            return AppResources.ResourceManager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
        }
    }
}
