/*
 * Sets up the application at launch. The constructor restores the saved display language, falling
 * back to "en", and applies it to the multilingual plugin and the resource strings. It makes the
 * Android window resize for the keyboard, then registers dependencies before starting navigation,
 * because the navigation service is resolved from that container. On start, OneSignal push
 * notifications are initialized and the id it reports is kept in Global.NotificationToken.
 * Received and opened notifications are only logged to the console.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using evderel.AppResources;
using evderel.Bootstrap;
using evderel.Constants;
using evderel.Contracts.Services.General;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;
using Console = System.Console;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace evderel
{
    public partial class App : Application
    {
        #region constructor
        public App()
        {

            var codeLang = "en";

            // The saved language code is used only when the key exists; otherwise "en" stays.
            if (Current.Properties.ContainsKey("CurrentLanguage"))
            {
                codeLang = Current.Properties["CurrentLanguage"]?.ToString();
            }

            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(codeLang);
            // Resource lookups use this culture, so strings appear in the chosen language.
            AppResources.Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;

            Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

            InitializeComponent();

            // This must run before navigation, which resolves INavigationService from the
            // container registered here.
            InitializeApp();

            InitializeNavigation();
        }
        #endregion


        private async Task InitializeNavigation()
        {
            await AppContainer.Resolve<INavigationService>().InitializeAsync();
        }

        private void InitializeApp()
        {
            // Sets the application name Akavache uses for its caches before anything else is set
            // up.
            Akavache.BlobCache.ApplicationName = "evderel";
            AppContainer.RegisterDependencies();
        }

        #region overrided method

        protected override void OnStart()
        {
            try
            {
                // OneSignal Initialization
                OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID")
                    .HandleNotificationReceived(HandleNotificationReceived)
                    .HandleNotificationOpened(HandleNotificationOpened)
                    .InFocusDisplaying(OSInFocusDisplayOption.None)
                    .EndInit();
                // The id arrives through a callback, so Global.NotificationToken stays unset until
                // OneSignal reports it.
                OneSignal.Current.IdsAvailable((id, token) => { Global.NotificationToken = id; });
            }
            catch (Exception error)
            {
                // Any setup failure is logged and startup continues without notifications.
                Console.WriteLine(error);
            }
        }

        void HandleNotificationReceived(OSNotification notification)
        {
            var payload = notification.payload;

            var body = payload.body;

            System.Console.WriteLine("GameControllerExample:HandleNotificationReceived: " + body);
            System.Console.WriteLine("displayType: " + notification.displayType);
        }

        void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            var notification = result.notification;
            var payload = notification.payload;

            var additionalData = payload.additionalData;

            var body = payload.body;

            var actionId = result.action.actionID;

            System.Console.WriteLine("GameControllerExample:HandleNotificationOpened: " + result.notification.payload.body);

            // The additional data can be null, so it is checked before its "discount" value is
            // read as a string.
            if (additionalData != null && additionalData.ContainsKey("discount"))
            {
                System.Console.WriteLine((string)additionalData["discount"]);
            }

            // The button id is logged only when the result carries one.
            if (actionId != null)
            {
                System.Console.WriteLine("Pressed ButtonId: " + actionId);
            }
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
        #endregion

        #region properties

        public static int ScreenHeight { get; set; } 
        public static int ScreenWidth { get; set; }

        #endregion
    }
}
