// Stand-in for the Android platform services that Xamarin.Forms asks of a host (Device, timers, resources, storage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace LanleRa.Phone
{
    /// <summary>
    /// Device.PlatformServices of the phone: runtime platform Android, main thread and timers on <see cref="MainThread"/>.
    /// </summary>
    public class PhonePlatformServices : IPlatformServices
    {
        private readonly MainThread _mainThread;

        public PhonePlatformServices(MainThread mainThread)
        {
            _mainThread = mainThread;
        }

        /// <summary>The last address the app asked the phone to open (a browser would show it).</summary>
        public string OpenedUri { get; set; }

        public bool QuitRequested { get; private set; }

        public bool IsInvokeRequired => !_mainThread.IsCurrent;

        /// <summary>
        /// The theme is fixed at Light in this stub, unlike Forms on Android, which follows the
        /// system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => _mainThread.Post(_ => action(), null);

        public Ticker CreateTicker() => new PhoneTicker(_mainThread);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default in this stub, whereas Forms on Android looks up the named
        /// system colour.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// This stub throws, unlike Forms on Android, which returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("The phone keeps no isolated storage.");

        /// <summary>
        /// This stub only records the address, whereas Forms on Android starts an activity to view
        /// it.
        /// </summary>
        public void OpenUriAction(Uri uri) => OpenedUri = uri.ToString();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _mainThread.PostTimer(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => QuitRequested = true;

        // Nothing is drawn, so every view measures the same small size.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(40, 20));
    }

    /// <summary>A phone screen of 360 x 640 points at 3 pixels per point.</summary>
    public class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>Animation ticks, posted to the main thread every 16 ms while an animation runs.</summary>
    public class PhoneTicker : Ticker
    {
        private readonly MainThread _mainThread;
        private Timer _timer;

        public PhoneTicker(MainThread mainThread)
        {
            _mainThread = mainThread;
        }

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => _mainThread.PostTimer(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>The system styles (Device.Styles) that an Android head provides.</summary>
    public class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(14);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return resources;
        }

        private static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }

    /// <summary>Keeps Application.Properties as JSON in a file of the data folder, so a second start finds them.</summary>
    public class PhonePropertiesStore : IDeserializer
    {
        private readonly string _path;

        public PhonePropertiesStore(string dataFolder)
        {
            _path = Path.Combine(dataFolder, "properties.json");
        }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            // Whole numbers come back as long, because Newtonsoft reads JSON integers that way;
            // Forms on Android reads back the saved types.
            IDictionary<string, object> properties = File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(_path))
                : new Dictionary<string, object>();
            return Task.FromResult(properties ?? new Dictionary<string, object>());
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, JsonConvert.SerializeObject(properties, Formatting.Indented));
            return Task.CompletedTask;
        }
    }

    /// <summary>The app's ISaveFile: writes the file into the data folder and returns where it is.</summary>
    public class PhoneSaveFile : ISaveFile
    {
        private readonly string _dataFolder;

        public PhoneSaveFile(string dataFolder)
        {
            _dataFolder = dataFolder;
        }

        /// <summary>The path of the file saved last (the phone would open it in a viewer).</summary>
        public string LastSaved { get; set; }

        public Task<string> SaveFiles(string filename, byte[] bytes)
        {
            Directory.CreateDirectory(_dataFolder);
            var path = Path.Combine(_dataFolder, Path.GetFileName(filename));
            File.WriteAllBytes(path, bytes);
            LastSaved = path;
            return Task.FromResult(path);
        }
    }
}
