/*
 * Lets the user switch the app between English and Arabic, and shows a currency button label that
 * depends on the stored currency. InitializeAsync sets the page title and, when online, picks the
 * currency label. The language command updates the catalog service, the current culture and the
 * resource culture together, sets shared Helper flags and returns to the home page. Helper state
 * is shared with the rest of the app, so this class both reads it (IsRtl, CurrentCurrency) and
 * writes it.
 */
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Services;
using evderel.ViewModels.Base;
using Plugin.Multilingual;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace evderel.ViewModels
{
    public class ChangeLanguageViewModel : ViewModelBase
    {
        #region Properties
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;
        private string _changeCurrencyBtnTitle;
        private string title;

        private bool bFirstLoad = true;
        #endregion
        #region Commands
        /// <summary>
        /// Each read of this property builds a new Command, so every binding get receives a fresh
        /// instance.
        /// </summary>
        public ICommand BackCommand => new Command(OnBackCommand);
        private async void OnBackCommand()
        {
            await _navigationService.PopToAsync();
        }
        public ICommand ChangeLanguageCommand => new Command(OnChangeLanguageCommand);
        private async void OnChangeLanguageCommand()
        {
            IsBusy = true;
            // The choice toggles on the current direction: in right-to-left mode the new language
            // is "en" and the store prefix is empty; otherwise it is "ar" with the prefix ar\.
            string newLanguage = Helper.IsRtl ? "en" : "ar";
            Helper.StoreLanguage = Helper.IsRtl ? "" : @"ar\";
            // The catalog service is told first, then the culture changes.
            // AppResources.Resources.Culture is set from the same CultureInfo, so strings looked
            // up after this point, including on the home page, come from the new language.
            await _catalogDataService.SetCurrentLanguage(newLanguage);
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(newLanguage);
            AppResources.Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
            Helper.ChangeLanguageFlag = true;
            Helper.CancelCachingAfterLanguChanged = true;
            IsBusy = false;
                Helper.RefreshFontNameSize();
            await _navigationService.NavigateToAsync<HomeViewModel>();
        }
        #endregion
        #region Constructors
        public ChangeLanguageViewModel(IConnectionService connectionService, ISettingsService settingsService, INavigationService navigationService,
           IAuthenticationService authenticationService
            , ICatalogDataService catalogDataService, IDialogService dialogService)
            : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
        }
        public override  async Task InitializeAsync(object data)
        {
            Title = AppResources.Resources.ChangeLanguage.ToUpper();
            DisplayProgressPopup = true;

            if (!_connectionService.IsConnected)
            {
                DisplayProgressPopup = false;

                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
            }
            else
            {
                bFirstLoad = false;

                // Only the exact value "Dollar" offers the riyal; any other value, null included,
                // offers the dollar.
                if (Helper.CurrentCurrency == "Dollar")
                    ChangeCurrencyBtnTitle = AppResources.Resources.ChangeCurrencyToSaudiRiyal;
                else
                    ChangeCurrencyBtnTitle = AppResources.Resources.ChangeCurrencyToDollar;

            }

            DisplayProgressPopup = false;
        }
        #endregion
        #region
        public string ChangeCurrencyBtnTitle
        {
            get { return _changeCurrencyBtnTitle; }
            set
            {
                _changeCurrencyBtnTitle = value;
                OnPropertyChanged("ChangeCurrencyBtnTitle");
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                // Notification is raised only when the value actually changes.
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        #endregion
    }

}
