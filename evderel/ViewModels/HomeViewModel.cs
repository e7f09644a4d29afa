/*
 * Drives the main tabbed screen. The constructor wires five injected tab sections and a drawer
 * section, gives each tab a display name and a pair of icon keys, and publishes itself through
 * Global so other code can reach it. InitializeAsync then starts the home tab's data loads and the
 * first app-version check, and afterwards clears Global.IsFirstRun so that OnAppearing repeats the
 * version check on later appearances. The version check reads per-platform version strings from
 * Global.CategorySharedList and raises an update message. MsgOkPopupCommand closes that message
 * and, when going back is allowed, opens the platform's store page; other commands toggle the
 * drawer and open search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Models;
using evderel.Services;
using evderel.Utility;
using evderel.ViewModels;
using evderel.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace evderel.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        private IAuthenticationService _authenticationService;
        private IDialogService _dialogService;
        private readonly ICatalogDataService _catalogDataService;
        private int numOfSecondsToCheckForUpdates = 2;
        #region Constructors

        /// <summary>
        /// Global.IsFirstRun is set true here, so OnAppearing skips its version check until
        /// InitializeAsync's home-tab work clears it. The login state is read before the tabs are
        /// configured because the login tab's caption depends on it.
        /// </summary>
        public HomeViewModel(
            IConnectionService connectionService,
            INavigationService navigationService,
            IDialogService dialogService,
            ICatalogDataService catalogDataService,
            ITabHomeSection _tabHomeSection,
            ITabShopSection _tabShopSection,
            ITabLoginSection _tabLoginSection,
            ITabPromotionSection _tabPromotionSection,
            ITabOtherSection _tabOtherSection,
            IAuthenticationService authenticationService,
            IDrawerMenuViewSection _drawerMenuViewSection) : base(connectionService, navigationService, dialogService)
        {
            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
            _authenticationService = authenticationService;
            drawerMenuViewSection = _drawerMenuViewSection;
            Global.IsFirstRun = true;
            Global.homeViewModel = this;
            Global.IsPaymentFinished = false;
            // This only ever sets the flag to true; a false result leaves whatever GlobalResources
            // already holds.
            if (_authenticationService.IsUserAuthenticated())
            {
                GlobalResources.Current.IsUserLoggedIn = true;
            }

            tabHomeSection = _tabHomeSection;
            // Each tab gets a localized caption plus a normal and a selected icon resource name.
            // The promotion and login tabs also get a back-reference to this view model.
            tabHomeSection.Name = Resources.TabTextHome;
            tabHomeSection.NormalIcon = "tab_feature";
            tabHomeSection.SelectedIcon = "tab_feature_selected";

            tabPromotionSection = _tabPromotionSection;
            tabPromotionSection.Name = Resources.TabTextPromotion;
            tabPromotionSection.NormalIcon = "tab_offer";
            tabPromotionSection.SelectedIcon = "tab_offer_selected";
            tabPromotionSection.homeViewModel = this;

            tabShopSection = _tabShopSection;
            tabShopSection.Name = Resources.TabTextShop;
            tabShopSection.NormalIcon = "tab_shop";
            tabShopSection.SelectedIcon = "tab_shop_selected";

            tabLoginSection = _tabLoginSection;
            // Shows the account caption when logged in and the log-in caption otherwise.
            // OnAppearing recomputes this, so the caption follows later log-ins and log-outs.
            tabLoginSection.Name = (GlobalResources.Current.IsUserLoggedIn)? Resources.TabMyAccount : Resources.tabLogIn;
            tabLoginSection.NormalIcon = "tab_logIn";
            tabLoginSection.SelectedIcon = "tab_logIn_selected";
            tabLoginSection.homeViewModel = this;

            tabOtherSection = _tabOtherSection;
            tabOtherSection.Name = Resources.TabTextOther;
            tabOtherSection.NormalIcon = "tab_more";
            tabOtherSection.SelectedIcon = "tab_more_selected";


            // Without a connection the user is told, and the constructor stops here, so the cart
            // is not loaded and the cart count keeps its previous value.
            if (!_connectionService.IsConnected)
            {
                _dialogService.ShowDialog("Check internet connection", "Error", Resources.OK);
                return;
            }
           
            // The cart fetch is started without awaiting, so the check below reads whatever
            // ApiConstants.itemListCartList holds at this moment. The count taken is the Quantity
            // of its first entry, not a sum over all entries.
            _catalogDataService.GetAllItems_Cart_Async();
            if (ApiConstants.itemListCartList != null && ApiConstants.itemListCartList.Count > 0)
            {
                GlobalResources.Current.CartCount = ApiConstants.itemListCartList.FirstOrDefault().Quantity;
            }
            UpdateCartTitle();
        }


        /// <summary>
        /// Each read of this command property builds a new Command instance.
        /// </summary>
        public ICommand DrawerNavBarTappedCommand => new Command(OnDrawerNavBarTappedCommand);

        /// <summary>
        /// Refreshes the drawer's login-dependent items before flipping IsOpen, so an opening
        /// drawer shows the current login state. IsBusy brackets the work.
        /// </summary>
        private async void OnDrawerNavBarTappedCommand()
        {
            IsBusy = true;
            drawerMenuViewSection.UpdateLoginMenuItems();
            IsOpen = !IsOpen;
            IsBusy = false;

        }

      
        public ICommand MsgOkPopupCommand => new Command(MsgOkPopup);

        /// <summary>
        /// Handles the OK button of the message popup. When bAllowGoback is set, the popup is
        /// closed and the platform's store page is opened: on iOS the https scheme is swapped for
        /// itms so the link is handed to the App Store, and on Android the Play Store link is
        /// opened. Otherwise the popup is only closed. On any other platform the popup closes and
        /// nothing opens.
        /// </summary>
        private async void MsgOkPopup()
        {

            if (bAllowGoback)
            {
                IsMsgPopupModel = false;
                MsgPopupIsOpened = false;

                if (Device.RuntimePlatform == Device.iOS) // if iOS uses App Store to Open URL  
                {
                    await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://apps.store.example/app/sample-shop/id0000000000?mt=8".Replace("https:", "itms:")));
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    await Xamarin.Essentials.Launcher.OpenAsync(new Uri("https://play.store.example/store/apps/details?id=com.example.shop"));
                }
            }
            else
            {
                MsgPopupIsOpened = false;
            }
        }

        public ICommand DrawerNavBarSearchCommand => new Command(OnDrawerNavBarSearchCommand);
        /// <summary>
        /// IsBusy is cleared only after navigation to the search page completes.
        /// </summary>
        private async void OnDrawerNavBarSearchCommand()
        {
            IsBusy = true;
            await _navigationService.NavigateToAsync<SearchViewModel>();
            IsBusy = false;

        }

        /// <summary>
        /// The tab and drawer sections are set once in the constructor and exposed for binding.
        /// </summary>
        public ITabHomeSection tabHomeSection { get; private set; }
        public ITabShopSection tabShopSection { get; private set; }
        public ITabPromotionSection tabPromotionSection { get; private set; }
        public ITabLoginSection tabLoginSection { get; private set; }
        public ITabOtherSection tabOtherSection { get; private set; }
        public IDrawerMenuViewSection drawerMenuViewSection { get; private set; }

        private bool _isOpened;

        public bool IsConnectionFound { get; set; }

        /// <summary>
        /// Bound open state of the drawer, toggled by DrawerNavBarTappedCommand. It raises a change
        /// on every set, even when the value is the same.
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpened; }
            set
            {
                _isOpened = value;
                OnPropertyChanged("IsOpen");
            }
        }


        private string _drawerImage;

        public string DrawerImage
        {
            get { return _drawerImage; }
            set
            {
                _drawerImage = value;
                OnPropertyChanged("DrawerImage");
            }
        }


        private string _userName;


        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }

        private string _profileName;

        public string ProfileName
        {
            get { return _profileName; }
            set
            {
                _profileName = value;
                OnPropertyChanged("ProfileName");
            }
        }


        private string name;
        /// <summary>
        /// Unlike the drawer properties above, this setter and the icon setters below skip
        /// notification when the value is unchanged.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private string normalIcon;
        /// <summary>
        /// Changing either icon key recomputes Icon, so the displayed icon follows the current
        /// selection state.
        /// </summary>
        public string NormalIcon
        {
            get { return normalIcon; }
            set
            {
                if (normalIcon != value)
                {
                    normalIcon = value;
                    OnIsSelectedChanged();
                }
            }
        }

        private string selectedIcon;
        public string SelectedIcon
        {
            get { return selectedIcon; }
            set
            {
                if (selectedIcon != value)
                {
                    selectedIcon = value;
                    OnIsSelectedChanged();
                }
            }
        }

        private string icon;
        public string Icon
        {
            get { return icon; }
            set
            {
                if (icon != value)
                {
                    icon = value;
                    this.OnPropertyChanged("Icon");
                }
            }
        }


        private bool isSelected;
        /// <summary>
        /// Notifies its own change first and then recomputes Icon. Example: with NormalIcon "a" and
        /// SelectedIcon "b", setting IsSelected to true makes Icon "b", and setting it back to
        /// false makes it "a".
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                    this.OnIsSelectedChanged();
                }
            }
        }
        /// <summary>
        /// Icon's own setter raises a change only if the chosen key differs from the current one.
        /// </summary>
        private void OnIsSelectedChanged()
        {
            Icon = isSelected ? selectedIcon : normalIcon;
        }

        /// <summary>
        /// Reloads the login tab and refreshes its caption on each appearance. The version check
        /// runs here only after InitializeAsync's home-tab work has cleared Global.IsFirstRun; on
        /// the first appearance that work makes the check itself.
        /// </summary>
        public async void OnAppearing()
        {
            tabLoginSection?.LoadData();
            if (tabLoginSection != null)
            {
                tabLoginSection.Name = GlobalResources.Current.IsUserLoggedIn ? Resources.TabMyAccount : Resources.tabLogIn;
            }

            if(!Global.IsFirstRun)
            {
                await CheckForNewAppVersion();
            }
        }

        #endregion

        #region Methods

        public void UpdateCartTitle()
        {
        }

        /// <summary>
        /// Checks connectivity first. With no connection, a fail message and a dialog are shown and
        /// nothing is loaded.
        /// </summary>
        public async override Task InitializeAsync(object data)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            if (!await IsConnected())
            {
                await ShowFailMsg(Resources.CheckInternetConnection, false);
                await _dialogService.ShowDialog(Resources.CheckInternetConnection, "", Resources.OK);
                return;
            }

            try
            {
                // Each load is queued to the thread pool and immediately posted back to the main
                // thread. The loads therefore run on the UI thread, interleaving at their awaits,
                // with no fixed order among them. The try block surrounds only the queuing; the
                // posted lambdas run later, outside it.
                ThreadPool.QueueUserWorkItem(async o =>
                {
                    Device.BeginInvokeOnMainThread(async () => await _catalogDataService.GetNotificationStatus());
                });
                ThreadPool.QueueUserWorkItem(async o =>
                {
                    Device.BeginInvokeOnMainThread(async () => await _catalogDataService.LoadCartCountFromLocalCache());
                });
                ThreadPool.QueueUserWorkItem(async o =>
                {
                    // Within this item the order is fixed: home data loads first, then the version
                    // check runs, and only then is IsFirstRun cleared, which lets OnAppearing run
                    // later checks.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await tabHomeSection.LoadData();
                        await CheckForNewAppVersion();
                        Global.IsFirstRun = false;
                    });
                });
                ThreadPool.QueueUserWorkItem(async o =>
                {
                    Device.BeginInvokeOnMainThread(async () => await tabHomeSection.LoadNewProducts());
                });
                ThreadPool.QueueUserWorkItem(async o =>
                {
                    Device.BeginInvokeOnMainThread(async () => await tabHomeSection.LoadDataTrend());
                });
                ThreadPool.QueueUserWorkItem(async o =>
                {
                    Device.BeginInvokeOnMainThread(async () => await tabHomeSection.LoadDataBestSeller());
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                _dialogService.ShowToast(e.Message);
            }
            stopWatch.Stop();
        }


        /// <summary>
        /// Collects the Name of every Global.CategorySharedList entry whose ParentId equals
        /// CategoryListEnum.AppVersion. The first entry is used for iOS and the second for Android,
        /// so fewer than two entries means no check. Any exception is logged and passed to
        /// HandleException.
        /// </summary>
        public async Task CheckForNewAppVersion()
        {
            try
            {
                List<Item> items = new List<Item>();
                List<CategorySharedList> categorySharedList = Global.CategorySharedList;
                if (categorySharedList == null) { }
                else
                {
                    IEnumerable<CategorySharedList> appVersionEntries = categorySharedList.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.AppVersion));
                    if (appVersionEntries == null) { }
                    else
                    {

                        appVersionEntries.ForEach(x =>
                        {
                            items.Add(new Item()
                            {
                                Name = x.Name
                            });
                        });
                    }
                }
                // Entries are read as colon-separated fields: the second field is the version
                // number and the third, if present, is the mandatory flag. Example: the entry
                // "a:2.5:1" gives version 2.5 and flag "1", so Global.IsAppUpdateMandatory becomes
                // true.
                if (items?.Count >= 2)
                {
                    String iOSVersion = null, androidVersion = null, mandatoryFlag = null;
                    if (items?.Count > 0) if (!String.IsNullOrEmpty(items?[0]?.Name)) iOSVersion = items?[0]?.Name;
                    if (items?.Count > 1) if (!String.IsNullOrEmpty(items?[1]?.Name)) androidVersion = items?[1]?.Name;
                    // The whole branch is skipped once Global.IsAskedForUpdate is set. A mandatory
                    // update shows the message without setting that flag, so it appears again on
                    // each check; an optional update sets the flag first, so it appears once.
                    // IsAppUpdateMandatory is never reset here.
                    if (Device.RuntimePlatform == Device.iOS && !String.IsNullOrEmpty(iOSVersion) && !Global.IsAskedForUpdate)
                    {
                        if (iOSVersion != null && iOSVersion.IndexOf(':') != -1)
                        {
                            // An entry with exactly one colon has no mandatory flag field.
                            mandatoryFlag = iOSVersion.Split(':')?.ElementAtOrDefault(2);
                        }
                        if (mandatoryFlag == "1") Global.IsAppUpdateMandatory = true;
                        // An entry without a colon leaves mandatoryFlag null and skips the version
                        // comparison.
                        if (iOSVersion.IndexOf(':') != -1)
                        {
                            iOSVersion = iOSVersion.Split(':')?[1];
                            // The message appears only when the parsed version is greater than
                            // Helper.AppVersionValue and that value is positive. Example: an entry
                            // version of 2.5 prompts when the installed value is 2.4, but not when
                            // it is 2.5 or 2.6.
                            if (!String.IsNullOrEmpty(iOSVersion) && Convert.ToDouble(iOSVersion) > Helper.AppVersionValue && Helper.AppVersionValue>0)
                            {
                                if (Global.IsAppUpdateMandatory)
                                {
                                    await ShowSuccessMsg(Resources.AppVersionMsg, true);
                                }
                                else
                                {
                                    if (!Global.IsAskedForUpdate)
                                    {
                                        Global.IsAskedForUpdate = true;
                                       await ShowSuccessMsg(Resources.AppVersionMsg, true);
                                    }
                                }
                            }
                        }
                    }
                    else if (Device.RuntimePlatform == Device.Android && !String.IsNullOrEmpty(androidVersion) && !Global.IsAskedForUpdate)
                    {

                        // Applies the same parsing and prompting rules as the iOS branch to the
                        // second entry.
                        if (androidVersion != null && androidVersion.IndexOf(':') != -1)
                        {
                            mandatoryFlag = androidVersion.Split(':')?.ElementAtOrDefault(2);
                        }
                        if (mandatoryFlag == "1") Global.IsAppUpdateMandatory = true;
                        
                        if (androidVersion.IndexOf(':') != -1)
                        {
                            androidVersion = androidVersion.Split(':')?[1];
                            if (!String.IsNullOrEmpty(androidVersion) && Convert.ToDouble(androidVersion) > Helper.AppVersionValue && Helper.AppVersionValue > 0 )
                            {
                                if(Global.IsAppUpdateMandatory)
                                {
                                    await ShowSuccessMsg(Resources.AppVersionMsg, true);
                                }
                                else
                                {
                                    if (!Global.IsAskedForUpdate)
                                    {
                                        Global.IsAskedForUpdate = true;
                                      await ShowSuccessMsg(Resources.AppVersionMsg, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                HandleException(e);
            }
        }

        public void CheckIfAnyFavoriteChangesForAllSections()
        {

        }

        public async void navigationDrawerList_ItemTapped(object item)
        {

        }

        private async void OnAddToCart(Pie selectedPie)
        {
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        #endregion

        private void OnCategoryChanged()
        {

        }

    }
}
