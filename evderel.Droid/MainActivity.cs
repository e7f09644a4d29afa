using System;
using System.IO;
using evderel.Constants;
using evderel.Contracts.Services.General;
using FormsHost;
using Xamarin.Forms;

namespace evderel.Droid
{
    /// <summary>
    /// What the Android head's activity does: sets up the platform, registers the services the app
    /// asks DependencyService for, loads the app and runs it until the user quits.
    /// </summary>
    public static class MainActivity
    {
        /// <summary>
        /// The app's version as the device reports it.
        /// </summary>
        public class AppVersion : IAppVersion
        {
            public string GetVersion() => typeof(MainActivity).Assembly.GetName().Version.ToString(2);
            public string GetBuild() => typeof(MainActivity).Assembly.GetName().Version.Build.ToString();
        }

        /// <summary>
        /// Starts the app against the server named by EVDEREL_SERVER; the app's files and its log
        /// (app.log) live under EVDEREL_DATA (default: the user's local application data).
        /// </summary>
        public static Host Start(TextWriter output = null)
        {
            var dataFolder = Path.Combine(Environment.GetEnvironmentVariable("EVDEREL_DATA") is string data && data.Length > 0
                ? data : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "evderel");
            Directory.CreateDirectory(dataFolder);
            // What the app writes to the console goes to its log, as on a device, not to the screen.
            var screen = output ?? Console.Out;
            Console.SetOut(new StreamWriter(Path.Combine(dataFolder, "app.log"), true) { AutoFlush = true });
            Global.httpClient = Host.CreateHttpClient();
            DependencyService.Register<IAppVersion, AppVersion>();
            return Host.Start(dataFolder, null, () => new App(), screen);
        }

        public static void Main()
        {
            Start().Run(Console.In);
        }
    }
}
