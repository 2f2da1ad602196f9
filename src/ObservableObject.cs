/*
 * Subclasses store each bindable value through SetProperty, which writes the field and raises
 * PropertyChanged only when the value differs. By default the event is posted to the main thread,
 * so it fires after the setter returns; synchronousPropertyChanges raises it inline instead. A
 * view model that listens for culture changes holds its own notifier, whose event calls
 * OnCultureChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using UXDivers.Artina.Shared;
using Xamarin.Forms;

namespace LanleRa
{
    /// <summary>
    /// Base of the view models: property change notification, optionally raised on the main
    /// thread, and a hook called when the app's culture changes.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        private readonly bool _synchronousPropertyChanges;
        private readonly CultureChangeNotifier _notifier;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableObject(bool listenCultureChanges = false, bool synchronousPropertyChanges = false)
        {
            _synchronousPropertyChanges = synchronousPropertyChanges;
            if (listenCultureChanges)
            {
                _notifier = new CultureChangeNotifier();
                _notifier.CultureChanged += (sender, args) => OnCultureChanged(args.NewCulture);
            }
        }

        protected virtual void OnCultureChanged(CultureInfo culture)
        {
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values, such as setting the same index twice, leave the field alone and raise
            // nothing; the false result tells the caller nothing changed.
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        protected void NotifyAllPropertiesChanged()
        {
            // A null property name asks bindings to refresh every property of the object.
            NotifyPropertyChanged(null);
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (_synchronousPropertyChanges)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)));
            }
        }
    }
}
