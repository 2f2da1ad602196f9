// Stand-in for the Grial kit's culture service: switches the culture of the app and tells those who listen.
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(UXDivers.Artina.Shared.CultureServiceLocator))]

namespace UXDivers.Artina.Shared
{
    internal static class ServiceRegistration
    {
        /// <summary>
        /// Registers the services as soon as this assembly is used: Forms scans for [Dependency] only
        /// the assemblies loaded when its DependencyService first starts.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            DependencyService.Register<ICultureServiceLocator, CultureServiceLocator>();
            DependencyService.Register<ILayoutDirectionServiceLocator, LayoutDirectionServiceLocator>();
        }
    }

    public class CultureChangedEventArgs : EventArgs
    {
        public CultureChangedEventArgs(CultureInfo newCulture)
        {
            NewCulture = newCulture;
        }

        public CultureInfo NewCulture { get; }
    }

    public interface ICultureService
    {
        CultureInfo CurrentCulture { get; }

        event EventHandler<CultureChangedEventArgs> CurrentCultureChanged;

        void SimulateCultureChange(CultureInfo culture);
    }

    public interface ICultureServiceLocator
    {
        ICultureService Service { get; }
    }

    public class CultureServiceLocator : ICultureServiceLocator
    {
        public ICultureService Service => CultureService.Instance;
    }

    internal class CultureService : ICultureService
    {
        internal static readonly CultureService Instance = new CultureService();

        private static readonly List<WeakReference<CultureChangeNotifier>> Notifiers = new List<WeakReference<CultureChangeNotifier>>();

        private CultureInfo _currentCulture;

        private CultureService()
        {
            // The culture the process starts with may be read-only (the invariant one); callers change its formats.
            var culture = CultureInfo.CurrentUICulture;
            _currentCulture = culture.IsReadOnly ? (CultureInfo)culture.Clone() : culture;
        }

        public CultureInfo CurrentCulture => _currentCulture;

        public event EventHandler<CultureChangedEventArgs> CurrentCultureChanged;

        public void SimulateCultureChange(CultureInfo culture)
        {
            _currentCulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            var args = new CultureChangedEventArgs(culture);
            TranslationSource.Instance.Refresh();
            CurrentCultureChanged?.Invoke(this, args);
            foreach (var notifier in LiveNotifiers())
            {
                notifier.Raise(args);
            }
        }

        internal static void Add(CultureChangeNotifier notifier)
        {
            lock (Notifiers)
            {
                Notifiers.Add(new WeakReference<CultureChangeNotifier>(notifier));
            }
        }

        private static List<CultureChangeNotifier> LiveNotifiers()
        {
            var live = new List<CultureChangeNotifier>();
            lock (Notifiers)
            {
                Notifiers.RemoveAll(reference => !reference.TryGetTarget(out _));
                foreach (var reference in Notifiers)
                {
                    if (reference.TryGetTarget(out var notifier))
                    {
                        live.Add(notifier);
                    }
                }
            }
            return live;
        }
    }

    /// <summary>
    /// Raises CultureChanged on each culture switch for as long as its owner keeps it.
    /// </summary>
    public class CultureChangeNotifier
    {
        public CultureChangeNotifier()
        {
            CultureService.Add(this);
        }

        public event EventHandler<CultureChangedEventArgs> CultureChanged;

        internal void Raise(CultureChangedEventArgs args)
        {
            CultureChanged?.Invoke(this, args);
        }
    }
}
