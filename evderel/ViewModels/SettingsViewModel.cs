/*
 * Backs the settings page: it loads the notification switch from the catalog service, sets the
 * currency button's text, and switches the app between two currencies. bFirstLoad keeps the
 * initial value of the switch from being sent back to the server; after that, every change to
 * IsNotificationChecked calls SetNotificationStatus. Changing the currency flips
 * Helper.CurrentCurrency, marks the cached lists as stale and navigates to the home page.
 */
#region Using Directives

using evderel.ViewModels.Base;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using evderel.Models;
using evderel.Contracts.Services.General;
using evderel.Contracts.Services.Data;
using evderel.AppResources;
using System;
using evderel.Services;
using evderel.Constants;
using Xamarin.Essentials;

#endregion

namespace evderel.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Stays true until InitializeAsync has set the switch from the server; while it is true,
        /// the switch's setter does not write back.
        /// </summary>
        bool bFirstLoad = true;

        readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;

        private bool _isNotificationChecked;
        private string _changeCurrencyBtnTitle;

        #endregion

        #region Constructor

        public SettingsViewModel(
            IConnectionService connectionService,
            ISettingsService settingsService,
            INavigationService navigationService,
            IAuthenticationService authenticationService,
            ICatalogDataService catalogDataService,
            IDialogService dialogService)
            : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
        }
        public ICommand ChangeCurrencyCommand => new Command(OnChangeCurrencyCommand);

        private async void OnChangeCurrencyCommand()
        {
            // Toggles between the two values. Any value other than "Dollar", including an unset
            // one, switches to Dollar with the rate set to 0.27.
            if(Helper.CurrentCurrency == "Dollar")
            {
                Helper.CurrentCurrency = "Riyal";
            }
            else
            {
                Helper.CurrentCurrency = "Dollar";
                Helper.CurrentRate = 0.27;
            }
            // The cached lists hold the prices in the other currency: home shows the server's lists.
            Helper.CancelCachingAfterLanguChanged = true;
            await NavigationService.NavigateToAsync<HomeViewModel>();
        }

        public override async Task InitializeAsync(object data)
        {
            DisplayProgressPopup = true;
            // When offline, the switch keeps its default and bFirstLoad stays true, so later
            // toggles on this page are not saved.
            if (!ConnectionService.IsConnected)
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
            }
            else
            {

                
                // Setting the property here does not call the server because bFirstLoad is still
                // true; the flag is cleared on the next line.
                IsNotificationChecked = await _catalogDataService.GetNotificationStatus();
                bFirstLoad = false;

                // The button names the currency it will switch to.
                if (Helper.CurrentCurrency == "Dollar")
                {
                    ChangeCurrencyBtnTitle = AppResources.Resources.ChangeCurrencyToSaudiRiyal;
                }
                else
                {
                    ChangeCurrencyBtnTitle = AppResources.Resources.ChangeCurrencyToDollar;
                }
            }
            DisplayProgressPopup = false;

        }

        private void UpdateNotificationStatus()
        {
            // Sends the switch's current value to the catalog service.
            _catalogDataService.SetNotificationStatus(IsNotificationChecked);
        }
        #endregion

        #region Public Properties

        public bool IsNotificationChecked
        {
            get { return _isNotificationChecked; }
            set
            {
                _isNotificationChecked = value;
                OnPropertyChanged(nameof(IsNotificationChecked));
                // Local changes are sent only after the first load has finished.
                if (!bFirstLoad)
                    UpdateNotificationStatus();
            }
        }

        public string ChangeCurrencyBtnTitle
        {
            get { return _changeCurrencyBtnTitle; }
            set
            {
                _changeCurrencyBtnTitle = value;
                OnPropertyChanged(nameof(ChangeCurrencyBtnTitle));
            }
        }
        #endregion
    }
}
