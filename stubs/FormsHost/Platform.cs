// Stands in for the device and the Xamarin.Forms Android platform: Device.PlatformServices, Device.Info, the
// animation ticker, the system styles and the store behind Application.Properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsHost
{
    sealed class PlatformServices : IPlatformServices
    {
        readonly MainLoop loop;
        readonly Func<Uri, CancellationToken, Task<Stream>> getStream;
        readonly Action<Uri> openUri;
        readonly Action quit;
        readonly string storeFolder;

        public PlatformServices(MainLoop loop, Func<Uri, CancellationToken, Task<Stream>> getStream, Action<Uri> openUri, Action quit, string dataFolder)
        {
            this.loop = loop;
            storeFolder = Path.Combine(dataFolder, "IsolatedStorage");
            this.getStream = getStream;
            this.openUri = openUri;
            this.quit = quit;
        }

        public bool IsInvokeRequired => !loop.IsMainThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The theme is fixed at Light in this stub, while Forms on Android reports Dark when the
        /// device is in night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(action);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);
        public Ticker CreateTicker() => new InstantTicker(loop);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        /// <summary>
        /// Every name gives Color.Default in this stub, while Forms on Android looks the name up
        /// among the Android system colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => getStream(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(storeFolder);
        public void OpenUriAction(Uri uri) => openUri(uri);
        public void QuitApplication() => quit();

        // Nothing is drawn: every view measures as one line of text.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(double.IsInfinity(widthConstraint) ? 100 : widthConstraint, 100), 20));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }
    }

    /// <summary>A phone screen of 1080x1920 pixels at scale 3.</summary>
    sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>Animations end at once: the system animations are off, and any tick that still comes runs
    /// each animation to its end on the main loop.</summary>
    sealed class InstantTicker : Ticker
    {
        readonly MainLoop loop;
        bool enabled;

        public InstantTicker(MainLoop loop)
        {
            this.loop = loop;
        }

        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
            enabled = true;
            loop.Post(Tick);
        }

        protected override void DisableTimer() => enabled = false;

        void Tick()
        {
            if (!enabled) return;
            SendSignals(100000);
            if (enabled) loop.Post(Tick);
        }
    }

    /// <summary>The system styles Application asks for (Device.Styles keys).</summary>
    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
                resources[key] = new Style(typeof(Label));
            return resources;
        }
    }

    /// <summary>Application.Properties kept in a file in the data folder, written by SavePropertiesAsync.</summary>
    // The app's isolated storage (Forms keeps downloaded images there): a folder under the data folder.
    sealed class FolderStore : IIsolatedStorageFile
    {
        readonly string root;

        public FolderStore(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    sealed class PropertiesStore : IDeserializer
    {
        readonly string file;

        public PropertiesStore(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            file = Path.Combine(dataFolder, "PropertyStore.forms");
        }

        static DataContractSerializer Serializer() => new DataContractSerializer(typeof(Dictionary<string, object>));

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = null;
            if (File.Exists(file))
                try
                {
                    using (var stream = File.OpenRead(file))
                        properties = (IDictionary<string, object>)Serializer().ReadObject(stream);
                }
                catch (Exception) { }
            return Task.FromResult(properties ?? new Dictionary<string, object>());
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            var copy = properties.ToDictionary(p => p.Key, p => p.Value);
            var temp = file + ".tmp";
            using (var stream = File.Create(temp))
                Serializer().WriteObject(stream, copy);
            File.Move(temp, file, true);
            return Task.CompletedTask;
        }
    }
}
