// Stand-in for the Grial kit's Translate markup extension: a binding to the text of a key in the current culture.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace UXDivers.Artina.Shared
{
    [ContentProperty("Key")]
    public class TranslateExtension : IMarkupExtension<Binding>
    {
        public string Key { get; set; }

        public Binding ProvideValue(IServiceProvider serviceProvider)
        {
            return new Binding("[" + Key + "]", BindingMode.OneWay, source: TranslationSource.Instance);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }

    /// <summary>
    /// Gives the text of a key from the resources the app keeps under "DefaultStringResources",
    /// and tells its bindings to read again when the culture changes.
    /// </summary>
    internal class TranslationSource : INotifyPropertyChanged
    {
        internal static readonly TranslationSource Instance = new TranslationSource();

        private const string ResourcesKey = "DefaultStringResources";

        public event PropertyChangedEventHandler PropertyChanged;

        public string this[string key]
        {
            get
            {
                var text = ResourceManager()?.GetString(key, CultureInfo.CurrentUICulture);
                return text ?? key;
            }
        }

        internal void Refresh()
        {
            // A null name makes every binding to this source read its key again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        private static ResourceManager ResourceManager()
        {
            var resources = Application.Current?.Resources;
            if (resources == null || !resources.TryGetValue(ResourcesKey, out var stringResources) || stringResources == null)
            {
                return null;
            }
            var property = stringResources.GetType().GetProperty("ResourceManager",
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
            return property?.GetValue(null) as ResourceManager;
        }
    }
}
