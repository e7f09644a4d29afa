/*
 * Handles the first-run language choice. The command takes "en" or "ar", stores it under
 * CurrentLanguage through the catalog data service, switches the app culture and the resource
 * culture to it, and records it in Helper.StoreLanguage. It then refreshes fonts and navigates to
 * the home screen. InitializeAsync only sets an upper-cased title for binding.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Services;
using evderel.ViewModels.Base;
using Plugin.Connectivity.Abstractions;
using Plugin.Multilingual;
using Xamarin.Forms;

namespace evderel.ViewModels
{
    public class IntroLanguageViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;

        #region Constructors

        public IntroLanguageViewModel(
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

            // Marks the run as first, so the home screen's OnAppearing defers its version check
            // until the home loads finish.
            Global.IsFirstRun = true;
        }


        public ICommand ChangeLanguageCommand => new Command<object>(OnChangeLanguageCommand);
        #endregion
        /// <summary>
        /// Any other value, including null or a non-string parameter, changes no language but still
        /// refreshes fonts and navigates home. For "en" the choice is stored before the culture
        /// changes, and for "ar" after. In both cases Resources.Culture follows the
        /// CrossMultilingual culture, so localized strings switch at once.
        /// </summary>
        private async void OnChangeLanguageCommand(object param)
        {
            string language = (param as string);
            string newLanguage;
            if (!string.IsNullOrEmpty(language) && language == "en")
            {
                DisplayProgressPopup = true;
                newLanguage = "en";
                await _catalogDataService.SetAppProperty("CurrentLanguage", newLanguage);
                CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(newLanguage);
                Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                Helper.StoreLanguage = newLanguage;
                DisplayProgressPopup = false;
            }
            else if (!string.IsNullOrEmpty(language) && language == "ar")
            {
                DisplayProgressPopup = true;
                newLanguage = "ar";
                CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo(newLanguage);
                Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                await _catalogDataService.SetAppProperty("CurrentLanguage", newLanguage);
                Helper.StoreLanguage = newLanguage;
                DisplayProgressPopup = false;
            }
            // Runs for every parameter, so fonts match whichever language is now in effect.
            Helper.RefreshFontNameSize();

            try
            {
                // A navigation failure is reported by logging the inner exception's message,
                // source and stack trace and by toasting the outer exception's message.
                await _navigationService.NavigateToAsync<HomeViewModel>();

            }
            catch (Exception e)
            {
                Console.Write("Ex: " + e.InnerException?.Message);
                Console.Write("Ex: " + e.InnerException?.Source);
                Console.Write("Ex: " + e.InnerException?.StackTrace);
                _dialogService.ShowToast(e.Message);
            }
        }

        public override async Task InitializeAsync(object data)
        {
            // The title is assembled and then upper-cased; the data argument is not used.
            HomeTitle = "your destination to a full maintenance " +
                        "and delivery services";
            HomeTitle = HomeTitle.ToUpper();
        }

        string _borwserConent;

        public string BorwserConent
        {
            get { return _borwserConent; }
            set
            {
                _borwserConent = value;
                OnPropertyChanged("BorwserConent");
            }
        }

        string _homeTitle;

        public string HomeTitle
        {
            get { return _homeTitle; }
            set
            {
                _homeTitle = value;
                OnPropertyChanged("HomeTitle");
            }
        }
    }
}
