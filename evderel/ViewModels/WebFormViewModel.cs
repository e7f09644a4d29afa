/*
 * Shows a text page (About Us, Privacy Policy, Terms or Contact Us) as HTML. InitializeAsync
 * matches the navigation data against the localized menu titles. It then fetches that page's HTML
 * from the catalog service, with an id chosen by layout direction, or from the helper for Contact
 * Us, and puts it in BorwserConent. BorwserConent, Url and Title raise property-changed
 * notifications for binding.
 */
using System;
using System;
using System.Windows.Input;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;
using evderel.AppResources;
using evderel.Constants;
using evderel.Models;
using evderel.Utility;
using evderel.ViewModels.Base;
using evderel.Models;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.AppResources;
using evderel.Constants;
using evderel.Models;
using evderel.Services;
using evderel.Services.Data;
using evderel.Services.General;
using evderel.Utility;
using evderel.ViewModels.Base;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Plugin.Connectivity;

namespace evderel.ViewModels
{
    public class WebFormViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;
        string _borwserConent;
        string _url;
        string title;
        /// <summary>
        /// Leaves the page by popping back through the navigation service.
        /// </summary>
        public ICommand DrawerNavBarTappedCommand => new Command(OnDrawerNavBarTappedCommand);

        async void OnDrawerNavBarTappedCommand()
        {
            await NavigationService.PopToAsync();
        }

        public WebFormViewModel(IConnectionService connectionService,
            ISettingsService settingsService,
            INavigationService navigationService, 
            IAuthenticationService authenticationService,
            ICatalogDataService catalogDataService,
            IDialogService dialogService)
            : base(connectionService, navigationService, dialogService)
        {
            // Busy and progress start on; when offline, only IsBusy is turned off and the
            // connection warning popup opens.
            IsBusy = true;
            DisplayProgressPopup = true;
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
            if (!ConnectionService.IsConnected)
            {
                IsBusy = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
            }
        }
        public string BorwserConent { get => _borwserConent; set { _borwserConent = value; OnPropertyChanged("BorwserConent"); } }
        public string Url { get => _url; set { _url = value; OnPropertyChanged("Url"); } }

        public async Task ContactSuccess()
        {
            // OK on the message goes back.
            await ShowSuccessMsg(Resources.EmailSent, true);
        }

        /// <summary>
        /// Data must be non-null, since ToString is called on it. The string is compared exactly
        /// with the localized menu titles, so text matching none of them gives no fetch and no
        /// content.
        /// </summary>
        public override async Task InitializeAsync(object data)
        {
            DisplayProgressPopup = true;

            string strData = data.ToString();
            string html = "";
            if (strData == Resources.menuABOUTUS)
            {
                Title = Resources.menuABOUTUS.ToUpper();
                IsBusy = true;
                // One page id is used for right-to-left layout and another otherwise; the chosen
                // id goes to GetWebViewPageContent.
                string strPageId = "26";
                if (Services.Helper.IsRtl) strPageId = "5";
                try
                {
                    html = await _catalogDataService.GetWebViewPageContent(strPageId);
                }
                catch (Exception ex)
                {
                    // On failure the error dialog is awaited before popping back; html stays
                    // empty, so the check below sets BorwserConent to null.
                    Console.WriteLine(ex);
                    await DialogService.ShowDialog(Resources.FaildTryAgain, Resources.ERROR, Resources.OK);
                    await NavigationService.PopToAsync();

                }
                IsBusy = false;
            }
            else if (strData == Resources.menuPRIVACYPOLICY)
            {
                // Privacy Policy follows the same steps as About Us, with its own pair of ids.
                Title = Resources.menuPRIVACYPOLICY.ToUpper();
                IsBusy = true;
                string strPageId = "46";
                if (Services.Helper.IsRtl) strPageId = "4";
                try
                {
                    html = await _catalogDataService.GetWebViewPageContent(strPageId);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    await DialogService.ShowDialog(Resources.FaildTryAgain, Resources.ERROR, Resources.OK);
                    await NavigationService.PopToAsync();

                }
                IsBusy = false;
            }
            else if (strData == Resources.menuTERMS)
            {
                // Terms also follows the About Us steps, with its own pair of ids.
                Title = Resources.menuTERMS.ToUpper();
                IsBusy = true;
                string strPageId = "42";
                if (Services.Helper.IsRtl) strPageId = "25";
                try
                {
                    html = await _catalogDataService.GetWebViewPageContent(strPageId);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    await DialogService.ShowDialog(Resources.FaildTryAgain, Resources.ERROR, Resources.OK);
                    await NavigationService.PopToAsync();

                }
                IsBusy = false;
            }
            else if (strData == Resources.menuContactUs)
            {
                Title = Resources.menuContactUs.ToUpper();
                IsBusy = true;
                // Contact Us content comes from the helper, not the catalog service, and has no
                // catch here, so a failure propagates out of InitializeAsync.
                html = await  Services.Helper.LoadPageContent();
                IsBusy = false;
            }
            // Empty content clears BorwserConent and leaves Url as it was; real content replaces
            // BorwserConent and clears Url.
            if (string.IsNullOrEmpty(html))
            {
                BorwserConent = null;
            }
            else
            {
                BorwserConent = html;
                Url = null;
            }

            // Progress is hidden on every path that gets here, including after a failed fetch.
            DisplayProgressPopup = false;
        }
        public string Title
        {
            get { return title; }
            set
            {
                // Notifies only on a real change; setting the same text again raises nothing.
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
    }
}
