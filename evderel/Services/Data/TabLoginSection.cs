/*
 * Backs the login and account tab: it holds the user name, password and reset-email fields a view
 * binds to, and turns commands into navigation, login, logout and password-reset requests through
 * the injected services. A successful login authenticates the user and loads the profile. It then
 * moves guest cart items into the user's online cart and refreshes the cart count from the user's
 * cart total. Logout clears that state and caches a zero cart count. Much of the state it changes
 * lives outside the class, in Global.homeViewModel, Global and GlobalResources.Current: the
 * progress popup, IsOpen, cart count and logged-in flags. Selecting the tab through IsSelected
 * swaps the icon and, when connected, refreshes the title through LoadData.
 */
using Akavache;
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Converters;
using evderel.MagentoModels;
using evderel.Models;
using evderel.Utility;
using evderel.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace evderel.Services.Data
{
    public class TabLoginSection : BaseService, ITabLoginSection
    {

        #region Private Declarations
        private readonly ICatalogDataService _catalogDataService;
        private readonly IDialogService _dialogService;
        private readonly IConnectionService _connectionService;
        private readonly INavigationService _navigationService;
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private bool bLastPage = false;
        private Item itemMenuTimerElapsed;
        private HomeViewModel _homeViewModel;
        private string name;
        private string normalIcon;
        private string selectedIcon;
        private string icon;
        private bool isSelected;
        private bool isRefreshing;
        private string title;
        private string _userName;
        private string _password;
        private bool _displayPopup;
        private string _emailForResetPassword;
        /// <summary>
        /// Backing list for the account menu, filled once in the constructor with four entries
        /// whose Ids drive Collectionselected.
        /// </summary>
        private ObservableCollection<ItemData> _profileList;
        private int _collectionViewHeight;
        #endregion

        /// <summary>
        /// Each read of the property builds a new Command wrapping Collectionselected.
        /// </summary>
        public ICommand CollectionSelectedCommand
        {
            get { return new Command<ItemData>(Collectionselected); }
        }
        /// <summary>
        /// Dispatches on the tapped item's Id string: "1" edit profile, "2" current orders, "3"
        /// order history, "4" logout; any other Id does nothing.
        /// </summary>
        async private void Collectionselected(ItemData param)
        {
            // Edit profile is not opened while the shared progress popup is showing, so it cannot
            // start during a pending login or reset.
            if (param.Id=="1")
            {
                if (Global.homeViewModel.DisplayProgressPopup)
                {
                    return;
                }            
                    await _navigationService.NavigateToAsync<EditProfileViewModel>();              
            }
            else if (param.Id == "2")
            {
                Global.homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<OrderCurrentViewModel>();
            }
            else if (param.Id == "3")
            {
                Global.homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<OrderHistoryViewModel>();
            }
            else if (param.Id == "4")
            {
                // Reuses the logout handler; because that handler is async void, this call returns
                // before logout completes.
                OnLogoutCommand();
            }
        }

        public ICommand DrawerNavBarSearchCommand
        {
            get { return new Command(OnDrawerNavBarSearchCommand); }
        }
        /// <summary>
        /// IsBusy stays raised while navigation is awaited and is lowered once it returns.
        /// </summary>
        async void OnDrawerNavBarSearchCommand()
        {
            IsBusy = true;
            await _navigationService.NavigateToAsync<SearchViewModel>();
            IsBusy = false;
        }

        public ICommand GoToCartTopBarCommand
        {
            get { return new Command(OnGoToCartTopBarCommand); }
        }
        async void OnGoToCartTopBarCommand()
        {
            await _navigationService.NavigateToAsync<CartViewModel>();
        }

        public ICommand DisplayPopupCommand
        {
            get { return new Command(OnDisplayPopupCommand); }
        }
        /// <summary>
        /// Clears the previous entry before the reset-email popup is shown, so an earlier address
        /// is not resubmitted.
        /// </summary>
        async void OnDisplayPopupCommand()
        {
            EmailForResetPassword = "";
            DisplayPopup = true;           
        }

        public ICommand LogoutCommand
        {
            get { return new Command(OnLogoutCommand); }
        }
        /// <summary>
        /// Serves both states. When a user is authenticated it logs out and resets shared state.
        /// Otherwise the same command opens the login page. The title is reset to the login text in
        /// either case.
        /// </summary>
        async void OnLogoutCommand()
        {
            Title = AppResources.Resources.Login.ToUpper();
            Global.homeViewModel.IsOpen = false;
            if (_authenticationService.IsUserAuthenticated())
            {
                // Order matters: logout first, then the logged-in flag, tab name, cart count and
                // guest address are reset. Next, "0" is written to the cart-count cache and the
                // cart title is refreshed. Finally the cart is flagged as updated and the other
                // tab reloads its data before the success message.
                await _authenticationService.Logout();
                GlobalResources.Current.IsUserLoggedIn = false; 
                Global.homeViewModel.tabLoginSection.Name = AppResources.Resources.tabLogIn;
                GlobalResources.Current.CartCount = 0;
                Global.GuestAddress = null;
                await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());   
                Global.homeViewModel.UpdateCartTitle();
                Global.IsCartUpdated = true; 
                await Global.homeViewModel.tabOtherSection.LoadData();
                MsgPopupIcone = "\uf00c";
                MsgPopupMessage = AppResources.Resources.LogoutSuccessfully;
                MsgPopupIsOpened = true;
            }
            else
            {
                // IsOpen is already cleared above; this branch only adds navigation to the login
                // page.
                Global.homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<LoginViewModel>();
            }            
        }

        public ICommand CancelPopupCommand
        {
            get { return new Command(OnCancelPopupCommand); }
        }
        async void OnCancelPopupCommand()
        {            
            DisplayPopup = false;           
        }

        public ICommand AcceptPopupCommand
        {
            get { return new Command(OnAcceptPopupCommand); }
        }
        /// <summary>
        /// Validates before hiding the popup. The connection and form guards return early and leave
        /// the popup open for correction, except the availability failure, which closes it itself.
        /// </summary>
        async void OnAcceptPopupCommand()
        {
            if (!await IsConnected()) { return; }
            if (!await IsFormValidResetPassword()) { return; }            

            DisplayPopup = false;
            // From here progress is shown. If the service reports no connection, nothing below
            // resets it.
            Global.homeViewModel.DisplayProgressPopup = true;

            if (_connectionService.IsConnected)
            {
                // The request carries the trimmed email, a fixed template name and website id 1.
                ResetCustomerPassword resetPassword = new ResetCustomerPassword
                {
                    email = EmailForResetPassword.Trim(),
                    template = "email_reset",
                    websiteId=1                
                };


                Global.homeViewModel.DisplayProgressPopup = true;
                // Starts as false, so a thrown exception is reported through HandleException and
                // then also as the invalid-email message.
                bool bResult = false;
                try
                {
                    bResult = await _authenticationService.ResetUserPassword(resetPassword);
                }
                catch (Exception ex)
                {
                    HandleException(ex);                    
                    Console.WriteLine(ex);
                }
                // Progress is cleared whether the call returned true, returned false or threw.
                Global.homeViewModel.DisplayProgressPopup = false;

                if (bResult)
                {
                    MsgPopupIcone = "\uf00c";
                    MsgPopupMessage = AppResources.Resources.EmailSent;
                    MsgPopupIsOpened = true;
                    // The popup is already hidden above; setting it again here changes nothing
                    // visible.
                    DisplayPopup = false;
                }
                else
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = AppResources.Resources.InvalidEmail;
                    MsgPopupIsOpened = true;
                }
            }
        }

        public ICommand LoginCommand
        {
            get { return new Command(OnLogin); }
        }
        /// <summary>
        /// Login flow: connectivity, form check, authentication, profile load, guest-cart merge,
        /// cart-count refresh and optional pop back, with the shared progress popup toggled around
        /// the network steps.
        /// </summary>
        async void OnLogin()
        {
            // Connectivity is checked before validation, so an offline user sees the connection
            // message rather than a required-field message.
            if (!_connectionService.IsConnected)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
                return;
            }

            // IsFormValid shows its own message on failure, so this only returns.
            if (!await IsFormValid()) { return; }

            Global.homeViewModel.DisplayProgressPopup = true;
            // it should be a string and it represent the token or a false statemenet
            string UserToken;
            try
            {
                // If authentication throws, progress is hidden and the exception is handed to
                // HandleException. The entered credentials stay in place.
                UserToken = await _authenticationService.AuthenticateUser(UserName, Password);
            }
            catch (Exception ex)
            {
                Global.homeViewModel.DisplayProgressPopup = false;
                HandleException(ex);
                return;
            }
            // The service returns a string: null, empty or the literal "false" mean failure. For
            // example, a result of "\"abc\"" counts as success, and its quotes are stripped to
            // give the bearer token abc.
            if (!string.IsNullOrEmpty(UserToken) && UserToken != "false")
            {
                GlobalResources.Current.IsUserLoggedIn = true;
                Global.homeViewModel.tabLoginSection.Name = AppResources.Resources.TabMyAccount;
                Title = AppResources.Resources.TabMyAccount.ToUpper();
                // A profile object is created only when none exists; an existing profile keeps its
                // stored user name and password.
                if (Global.UserProfile == null)
                {
                    Global.UserProfile = new UserProfile();
                    Global.UserProfile.UserName = UserName;
                    Global.UserProfile.Password = Password;
                }
                
                // Quotes around the token are removed before it is used here and for the cart
                // calls below.
                await _authenticationService.LoadUserProfile(UserToken.Replace("\"", ""));
                await Global.homeViewModel.tabOtherSection.LoadData();
                // The bound entry fields are cleared only after the profile and other-tab loads
                // have finished.
                UserName = "";
                Password = "";
                Global.homeViewModel.DisplayProgressPopup = false;
                #region Add Guest Cart To User Cart
                Global.homeViewModel.DisplayProgressPopup = true;
                // The guest cart is merged only when the cached cart count is non-zero, so an
                // empty guest cart makes no merge calls.
                if (GlobalResources.Current.CartCount != 0)
                {
                    Global.homeViewModel.DisplayProgressPopup = true;
                    //Get all local items from Guest
                    List<AddToCartBundleResult> GuestCart = await _catalogDataService.LoadGuestOnlineCartItems();
                    string bearerToken = UserToken.Replace("\"", "");
                    // Get the item
                    if (GuestCart != null)
                    {
                        // Each guest line is re-added to the user's cart with its sku and qty,
                        // using item_id converted to int as CartItemID. A guest line is deleted
                        // only when the add returned a result, so lines whose add failed stay in
                        // the guest cart.
                        foreach (AddToCartBundleResult x in GuestCart)
                        {
                            Item itemToAdd = new Item();
                            itemToAdd.Sku = x.sku;
                            itemToAdd.QuantityToAddToCart = x.qty;
                            itemToAdd.CartItemID = Convert.ToInt32(x.item_id);
                            //Add the item to user Cart
                            AddToCartBundleResult ADDResult = await _catalogDataService.AddUserOnlineCartItem(bearerToken, itemToAdd);
                            if (ADDResult != null)
                            {
                                // Delete the item from guest Cart
                                await _catalogDataService.DeleteGuestOnlineCartItem(itemToAdd.CartItemID.ToString());
                            }
                        }
                    }
                }
                #endregion
                // Get total cart for user
                CartTotalRootObject cartTotal = await _catalogDataService.GetUserCartTotal(UserToken.Replace("\"", ""), Global.AdminToken);
                // When the total call returns null, CartCount keeps its earlier value, which may
                // be the guest count, and the cache is not rewritten.
                if (cartTotal != null)
                {
                    GlobalResources.Current.CartCount = cartTotal.items_qty;
                    await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());                    
                }

                Global.homeViewModel.DisplayProgressPopup = false;

                // Only the exact ReturnUrl "BackToCarAddress" pops the navigation stack after
                // login; any other value leaves the user on this tab.
                if (ReturnUrl == "BackToCarAddress")
                {
                    await _navigationService.PopToAsync();
                }
            }
            else
            {
                // On a rejected login, progress is hidden and the credentials remain, so the user
                // can correct them.
                Global.homeViewModel.DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.InvalidUsernamePassword;
                MsgPopupIsOpened = true;                
            }
            // Final clear that runs after both branches.
            Global.homeViewModel.DisplayProgressPopup = false;
        }

        public ICommand RegisterCommand
        {
            get { return new Command(OnRegister); }
        }
        /// <summary>
        /// Navigation is not awaited, so the handler returns at once.
        /// </summary>
        void OnRegister()
        {
            _navigationService.NavigateToAsync<RegistrationViewModel>();
        }

        private bool bAllowLoadMore = true;
        private SearchList searchList = new SearchList();
        private int itemCount = 10;
        /// <summary>
        /// The cache is optional and goes to the base class with the connection and navigation
        /// services. The initial title depends on whether Global.UserProfile exists, whereas
        /// LoadData uses GlobalResources.Current.IsUserLoggedIn.
        /// </summary>
        public TabLoginSection(IConnectionService connectionService,ISettingsService settingsService ,
            INavigationService navigationService, IDialogService dialogService, ICatalogDataService catalogDataService,
            IAuthenticationService authenticationService, IBlobCache cache = null) : base(cache, connectionService, navigationService)
        {
            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _connectionService = connectionService;
            _authenticationService = authenticationService;
            _settingsService = settingsService; 
            if (Global.UserProfile != null)
            {
                Title = AppResources.Resources.TabMyAccount.ToUpper();
            }
            else
            {
                Title = AppResources.Resources.Login.ToUpper();
            }
            // The Ids "1" to "4" must match the cases in Collectionselected, which dispatches on
            // these strings.
            ProfileList = new ObservableCollection<ItemData>();
            ProfileList.Add(new ItemData() { Id = "1", Name=AppResources.Resources.EditProfile, Icon= "\uf007", Descroption= AppResources.Resources.menuEditProfile });
            ProfileList.Add(new ItemData() { Id = "2", Name = AppResources.Resources.CurrentOrder, Icon = "\uf0ae", Descroption = AppResources.Resources.TrackCurrentOrder });
            ProfileList.Add(new ItemData() { Id = "3", Name = AppResources.Resources.History, Icon = "\uf1da", Descroption = AppResources.Resources.SeeHistoryOrder });
            ProfileList.Add(new ItemData() { Id = "4", Name = AppResources.Resources.Logout, Icon = "\uf023", Descroption = AppResources.Resources.LoggoutFromYourAccount });
            // Sized to fit the list at 70 units per row: with the four entries the height is 280.
            CollectionViewHeight = ProfileList.Count * 70;
        }
        #region Method  

        /// <summary>
        /// Called without await from the IsSelected, NormalIcon and SelectedIcon setters, so it
        /// runs fire-and-forget. It picks the selected or normal icon. While the tab is selected, a
        /// pending details-page flag is cleared, the login tab is reselected and the stack is
        /// popped to root, with any error only logged. Assigning an icon while IsSelected is true
        /// repeats these steps.
        /// </summary>
        private async Task OnIsSelectedChanged()
        {
            Icon = IsSelected
                 ? SelectedIcon
                 : NormalIcon;
            if (IsSelected)
            {
                try
                {
                    if (IsSelected && Global.IsTabDetailsPage)
                    {
                        Global.IsTabDetailsPage = false;
                        Helper.SelectHomeTabByIndex(MainTab.Login);
                        await _navigationService.PopToRootAsync();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                // Offline shows a message instead of loading, and that message does not block the
                // tab switch.
                if (!_connectionService.IsConnected)
                {
                    await ShowFailMsg(AppResources.Resources.CheckInternetConnection, false);
                }
                else
                {
                    await LoadData();
                }
            }
        }
        /// <summary>
        /// Sets only the title, from the shared logged-in flag; nothing in it is awaited.
        /// </summary>
        public async Task LoadData()
        {
            if (GlobalResources.Current.IsUserLoggedIn)
            {
                Title = AppResources.Resources.TabMyAccount.ToUpper();                
            }
            else
            {
                Title = AppResources.Resources.Login.ToUpper();
            }
        }

        /// <summary>
        /// Checks the user name, then the password, and shows the same required-field message for
        /// either. Only null or empty fails, so whitespace-only input passes.
        /// </summary>
        private async Task<bool> IsFormValid()
        {
            bool bResult = false;
            if (string.IsNullOrEmpty(UserName))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return bResult;
            }
            if (string.IsNullOrEmpty(Password))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return bResult;
            }
            return true;
        }

        /// <summary>
        /// Checks run in order: the email is non-empty, the trimmed address is a valid email, and
        /// IsEmailAvailable returns false. A true result there counts as failure, closes the reset
        /// popup and shows a try-again message.
        /// </summary>
        private async Task<bool> IsFormValidResetPassword()
        {
            bool bResult = false;
            if (string.IsNullOrEmpty(EmailForResetPassword))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return bResult;
            }
            if (!_authenticationService.IsValidEmail(EmailForResetPassword.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.InvalidEmail;
                MsgPopupIsOpened = true;
                return bResult;
            }
            if (await _authenticationService.IsEmailAvailable(EmailForResetPassword.Trim()))
            {
                DisplayPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.FaildTryAgain;
                MsgPopupIsOpened = true;
                return bResult;
            }

            return true;
        }

        #endregion Method

        #region Properties

        /// <summary>
        /// Read only at the end of a successful login to decide whether to pop back.
        /// </summary>
        public string ReturnUrl { get; set; }

        /// <summary>
        /// Plain holder; nothing in this class reads it, since the code goes through
        /// Global.homeViewModel instead.
        /// </summary>
        public HomeViewModel homeViewModel
        {
            get { return _homeViewModel; }
            set
            {
                _homeViewModel = value;
            }
        }
        /// <summary>
        /// Raises a change only when the value differs. Login and logout set it through
        /// Global.homeViewModel.tabLoginSection.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Raises no change for itself; it recomputes Icon through OnIsSelectedChanged instead.
        /// </summary>
        public string NormalIcon
        {
            get
            {
                return this.normalIcon;
            }
            set
            {
                if (this.normalIcon != value)
                {
                    this.normalIcon = value;
                    this.OnIsSelectedChanged();
                }
            }
        }

        /// <summary>
        /// Same pattern as NormalIcon: a change recomputes Icon rather than raising its own
        /// notification.
        /// </summary>
        public string SelectedIcon
        {
            get
            {
                return this.selectedIcon;
            }
            set
            {
                if (this.selectedIcon != value)
                {
                    this.selectedIcon = value;
                    this.OnIsSelectedChanged();
                }
            }
        }

        public string Icon
        {
            get
            {
                return this.icon;
            }
            set
            {
                if (this.icon != value)
                {
                    this.icon = value;
                    this.OnPropertyChanged("Icon");
                }
            }
        }

        /// <summary>
        /// Raises IsSelected first, then runs the icon, navigation and load steps in
        /// OnIsSelectedChanged.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                    this.OnIsSelectedChanged();
                }
            }
        }

        /// <summary>
        /// Raises a change on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                this.isRefreshing = value;
                this.OnPropertyChanged("IsRefreshing");
            }
        }

        /// <summary>
        /// Raises a change only when the text differs, so the repeated title assignments in login,
        /// logout and LoadData cost nothing when the value is unchanged.
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    this.OnPropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// UserName and Password raise a change on every assignment, so clearing them after login
        /// updates the bound entries.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        /// <summary>
        /// Toggled by the display, cancel and accept commands and by the email-availability check.
        /// </summary>
        public bool DisplayPopup
        {
            get { return _displayPopup; }
            set
            {
                _displayPopup = value;
                OnPropertyChanged(nameof(DisplayPopup));
            }
        }
        public string EmailForResetPassword
        {
            get { return _emailForResetPassword; }
            set
            {
                _emailForResetPassword = value;
                OnPropertyChanged(nameof(EmailForResetPassword));
            }
        }
        /// <summary>
        /// The setter raises no notification, so only items added to or removed from the existing
        /// collection reach bindings.
        /// </summary>
        public ObservableCollection<ItemData> ProfileList
        {
            get { return _profileList; }
            set
            {
                _profileList = value;
            }
        }
        /// <summary>
        /// Raises a change so the view resizes when the constructor sets it from the row count.
        /// </summary>
        public int CollectionViewHeight
        {
            get { return _collectionViewHeight; }
            set
            {
                _collectionViewHeight = value;
                OnPropertyChanged(nameof(CollectionViewHeight));
            }
        }

        #endregion Properties
    }
}
