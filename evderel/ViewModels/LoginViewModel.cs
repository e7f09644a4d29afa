/*
 * Backs the login tab by letting a user sign in, sign out or request a password-reset email, and
 * keeps app-wide state in step with the result. Login checks the connection and the form,
 * authenticates to get a token, marks the user as logged in, loads the profile, moves guest
 * online-cart items into the user's cart and then replaces the cart count with the server's total.
 * The state is shared through Global.homeViewModel, GlobalResources.Current and
 * Global.UserProfile, so logging in or out also renames the home tab and reloads its other
 * section. InitializeAsync must set ReturnUrl before login for the post-login return navigation to
 * happen.
 */
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Models;
using evderel.MagentoModels;
using evderel.Services.General;
using evderel.Utility;
using evderel.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace evderel.ViewModels
{
    /// <summary>
    /// Commands drive the flows, and bindable properties expose form fields, popup flags and the
    /// tab icon that changes with selection.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly ICatalogDataService _catalogDataService;
        private readonly IConnectionService _connectionService;
        private readonly IDialogService _dialogService;
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private bool bLastPage = false;
        private bool bAllowLoadMore = true;
        SearchList searchList = new SearchList();
        int itemCount = 10;
        Item itemMenuTimerElapsed;

        /// <summary>
        /// Because this is an expression-bodied property, every read builds a new Command, and the
        /// same holds for the other command properties here.
        /// </summary>
        public ICommand DrawerNavBarSearchCommand => new Command(OnDrawerNavBarSearchCommand);

        /// <summary>
        /// IsBusy stays true until the navigation task completes, so busy indicators cover the
        /// whole transition.
        /// </summary>
        async void OnDrawerNavBarSearchCommand()
        {
            IsBusy = true;
            await _navigationService.NavigateToAsync<SearchViewModel>();
            IsBusy = false;
        }

        public ICommand GoToCartTopBarCommand => new Command(OnGoToCartTopBarCommand);

        private async void OnGoToCartTopBarCommand()
        {
            await _navigationService.NavigateToAsync<CartViewModel>();
        }

        public ICommand DisplayPopupCommand => new Command(OnDisplayPopupCommand);

        /// <summary>
        /// Clearing the field first keeps an earlier entry from showing when the reset popup
        /// reopens.
        /// </summary>
        async void OnDisplayPopupCommand()
        {
            EmailForResetPassword = "";
            DisplayPopup = true;
        }

        public ICommand LogoutCommand => new Command(OnLogoutCommand);

        /// <summary>
        /// The drawer is closed and the title reset before the branch, so both paths leave the page
        /// titled for login. An authenticated user is signed out and logged-in state is cleared,
        /// while anyone else is sent to a login page.
        /// </summary>
        async void OnLogoutCommand()
        {
            Title = Resources.Login.ToUpper();
            Global.homeViewModel.IsOpen = false;

            //***************************************
            //*** 17 - Logout & reload other tab.
            //***************************************
            if (_authenticationService.IsUserAuthenticated())
            {
                await _authenticationService.Logout();
                GlobalResources.Current.IsUserLoggedIn = false;
                Global.homeViewModel.tabLoginSection.Name = Resources.tabLogIn;
                // Zeroing the count before caching it and calling UpdateCartTitle means the badge
                // and the local cache both show an empty cart after logout.
                GlobalResources.Current.CartCount = 0;
                Global.GuestAddress = null;
                await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());
                Global.homeViewModel.UpdateCartTitle();
                // This flag is set so that other code can see the cart changed.
                Global.IsCartUpdated = true;
                // The other tab section is reloaded after logout so it no longer shows the
                // signed-out user's data.
                await Global.homeViewModel.tabOtherSection.LoadData();
                MsgPopupIcone = "\uF00C";
                MsgPopupMessage = Resources.LogoutSuccessfully;
                MsgPopupIsOpened = true;
            }
            else
            {
                Global.homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<LoginViewModel>();
            }
        }

        public ICommand CancelPopupCommand => new Command(OnCancelPopupCommand);

        private async void OnCancelPopupCommand()
        {
            DisplayPopup = false;
        }

        public ICommand AcceptPopupCommand => new Command(OnAcceptPopupCommand);

        /// <summary>
        /// Each guard returns early and leaves the reset form open with a message, so the request
        /// is built only after connectivity and email validation both pass.
        /// </summary>
        private async void OnAcceptPopupCommand()
        {
            if (! await IsConnected()) return;

            if (! await IsFormValidResetPassword()) return;

            DisplayPopup = false;

            DisplayProgressPopup = true;
            if (_connectionService.IsConnected)
            {
                // The request carries the trimmed email, the fixed template name "email_reset" and
                // website id 1.
                ResetCustomerPassword resetPassword = new ResetCustomerPassword();
                resetPassword.email = EmailForResetPassword.Trim();
                resetPassword.template = "email_reset";
                resetPassword.websiteId = 1;

                DisplayProgressPopup = true;
                bool bResult = false;
                try
                {
                    bResult = await _authenticationService.ResetUserPassword(resetPassword);
                }
                catch (Exception Ex)
                {
                    HandleException(Ex);
                    Console.WriteLine(Ex);
                }
                DisplayProgressPopup = false;
                // On success the form popup is closed. On failure it was already hidden at the
                // step before the progress popup.
                if (bResult)
                {
                    MsgPopupIcone = "\uF00C";
                    MsgPopupMessage = Resources.EmailSent;
                    MsgPopupIsOpened = true;
                    DisplayPopup = false;
                }
                else
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.InvalidEmail;
                    MsgPopupIsOpened = true;
                }
            }
        }

        public ICommand LoginCommand => new Command(OnLogin);

        /// <summary>
        /// Login runs in order: connectivity, form check, authentication, recording the session,
        /// loading the profile, merging the guest cart, refreshing the cart total and optional
        /// return navigation. Each failure before the session is recorded returns with no global
        /// state changed.
        /// </summary>
        async void OnLogin()
        {
            if (!_connectionService.IsConnected)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
                return;
            }

            //***************************************
            //*** 1 - Check if info are filled
            //***************************************
            if (!await IsFormValid()) return;

            DisplayProgressPopup = true;
            //***************************************
            //*** 2 - Check if user exist
            //***************************************
            string strUserToken;
            try
            {
                // If authentication throws, the progress popup is hidden before HandleException,
                // so the spinner is not left running.
                strUserToken = await _authenticationService.AuthenticateUser(UserName, Password);
            }
            catch (Exception ex)
            {
                DisplayProgressPopup = false;
                HandleException(ex);
                return;
            }
            // A null or empty token, or the literal text "false", counts as rejected credentials.
            if (String.IsNullOrEmpty(strUserToken) || strUserToken == "false")
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.InvalidUsernamePassword;
                MsgPopupIsOpened = true;
                DisplayProgressPopup = false;
                return;
            }

            //***************************************
            //*** 3 - Enregistrer user
            //***************************************
            GlobalResources.Current.IsUserLoggedIn = true;
            Global.homeViewModel.tabLoginSection.Name = Resources.TabMyAccount;
            Title = Resources.TabMyAccount.ToUpper();

            // A profile is created only when none exists, so an existing Global.UserProfile keeps
            // its earlier user name and password.
            if (Global.UserProfile == null)
            {
                Global.UserProfile = new UserProfile();
                Global.UserProfile.UserName = UserName;
                Global.UserProfile.Password = Password;
            }

            // Double-quote characters are removed from the token before use, so a token returned
            // as "abc" wrapped in quotes is passed on as abc. The same stripping is repeated
            // wherever the token is sent.
            await _authenticationService.LoadUserProfile(strUserToken.Replace("\"", ""));
            await Global.homeViewModel.tabOtherSection.LoadData();
            // The credentials are cleared only after the profile and the other section have
            // loaded, so the form stays filled while those calls run.
            UserName = "";
            Password = "";
            DisplayProgressPopup = false;

            //***************************************
            //*** 8 - Si item dans panier guest
            //***************************************
            DisplayProgressPopup = true;
            // A non-zero cart count at this point is the count held before login, and only then is
            // the guest cart read and moved.
            if (GlobalResources.Current.CartCount != 0)
            {
                DisplayProgressPopup = true;
                // A null list is treated as empty by the loop below.
                List<AddToCartBundleResult> ItemGuestOnlineCart = await _catalogDataService.LoadGuestOnlineCartItems();

                string UserToken = strUserToken.Replace("\"", "");
                int iDeletedCount = 0;
                // Each item is moved before the next, so the cart total read below counts them all.
                foreach (var x in ItemGuestOnlineCart ?? new List<AddToCartBundleResult>())
                {
                    Item item = new Item();
                    item.Sku = x.sku;
                    item.QuantityToAddToCart = x.qty;
                    item.CartItemID = x.item_id;
                    // A guest item is deleted from the guest cart only when adding it to the user
                    // cart returns a non-null result. If the add fails, the item stays in the
                    // guest cart and is not counted in iDeletedCount.
                    AddToCartBundleResult Result = await _catalogDataService.AddUserOnlineCartItem(UserToken, item);
                    bool bDeleted = false;
                    if (Result != null)
                    {
                        bDeleted = await _catalogDataService.DeleteGuestOnlineCartItem(item.CartItemID.ToString());
                    }
                    if (bDeleted) iDeletedCount++;
                }
            }

            //***************************************
            //*** 9 - Get Cart Total
            //***************************************
            CartTotalRootObject cartTotal = await _catalogDataService.GetUserCartTotal(strUserToken.Replace("\"", ""), Global.AdminToken);
            if (cartTotal != null)
            {
                // The cart count is replaced by the server's item quantity and cached, so the
                // badge reflects the user cart instead of the guest count; when cartTotal is null the
                // previous count stays.
                GlobalResources.Current.CartCount = cartTotal.items_qty;
                await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());
            }

            DisplayProgressPopup = false;
            //***************************************
            //*** 10 - Retour au Cart
            //***************************************
            if (ReturnUrl == "BackToCarAddress")
            {
                await _navigationService.PopToAsync();
            }

            DisplayProgressPopup = false;
        }

        public ICommand RegisterCommand => new Command(OnRegister);

        /// <summary>
        /// The navigation task is started without being awaited, so this method returns before the
        /// registration page is shown.
        /// </summary>
        void OnRegister()
        {
            _navigationService.NavigateToAsync<RegistrationViewModel>();
        }

        /// <summary>
        /// Icon follows IsSelected, and the icon setters call this too, so changing either icon
        /// updates Icon. When the tab is selected while offline, the user is warned.
        /// </summary>
        async Task OnIsSelectedChanged()
        {
            Icon = IsSelected ? SelectedIcon : NormalIcon;

            if (IsSelected && !_connectionService.IsConnected)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
            }
        }

        //***************************************
        //*** 14 - From register to cart
        //***************************************
        public async void OnAppearing()
        {
            if (Global.IsComeFromRegisterToGoToCart)
            {
                Global.IsComeFromRegisterToGoToCart = false;
                await _navigationService.PopToAsync();
            }

        }

        /// <summary>
        /// The title is chosen once here from whether Global.UserProfile exists. After that, only
        /// login and logout change it.
        /// </summary>
        public LoginViewModel(IConnectionService connectionService, ISettingsService settingsService, INavigationService navigationService, IDialogService dialogService, ICatalogDataService catalogDataService, IAuthenticationService authenticationService) : base(connectionService, navigationService, dialogService)
        {
            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _connectionService = connectionService;
            _authenticationService = authenticationService;
            _settingsService = settingsService;

            if (Global.UserProfile != null)
            {
                Title = Resources.TabMyAccount.ToUpper();
            }
            else
            {
                Title = Resources.Login.ToUpper();
            }
        }

        /// <summary>
        /// Only string data sets ReturnUrl. Null data or data of another type leaves the existing
        /// value in place.
        /// </summary>
        public override async Task InitializeAsync(object data)
        {
            string strUrl = data as string;
            if (strUrl != null)
            {
                ReturnUrl = strUrl;
            }
        }

        public async Task LoadData()
        {
        }

        /// <summary>
        /// The user name is checked before the password, and the first empty one shows
        /// RequiredFields. A value made only of whitespace passes, because IsNullOrEmpty does not
        /// trim. Each failure also hides the progress popup.
        /// </summary>
        private async Task<bool> IsFormValid()
        {
            bool bResult = false;
            if (string.IsNullOrEmpty(UserName))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return bResult;
            }
            if (string.IsNullOrEmpty(Password))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return bResult;
            }
            return true;
        }

        /// <summary>
        /// Emptiness is tested on the untrimmed text, but the email check uses the trimmed value.
        /// An input of "  " therefore passes the first check and reaches IsValidEmail as an empty
        /// string.
        /// </summary>
        private async Task<bool> IsFormValidResetPassword()
        {
            bool bResult = false;
            if (string.IsNullOrEmpty(EmailForResetPassword))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return bResult;
            }

            if (!_authenticationService.IsValidEmail(EmailForResetPassword.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.InvalidEmail;
                MsgPopupIsOpened = true;
                return bResult;
            }

            // If IsEmailAvailable returns true, the reset stops with FaildTryAgain and the form
            // popup closes. Only a false answer lets validation succeed.
            if (await _authenticationService.IsEmailAvailable(EmailForResetPassword.Trim()))
            {
                DisplayPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.FaildTryAgain;
                MsgPopupIsOpened = true;
                return bResult;
            }

            return true;
        }

        /// <summary>
        /// ReturnUrl is set from InitializeAsync and compared in OnLogin to decide the return
        /// navigation.
        /// </summary>
        public String ReturnUrl { get; set; }

        private HomeViewModel _homeViewModel;

        /// <summary>
        /// No change notification is raised here, and the methods in this class read
        /// Global.homeViewModel rather than this property.
        /// </summary>
        public HomeViewModel homeViewModel
        {
            get { return _homeViewModel; }
            set { _homeViewModel = value; }
        }

        private string name;

        /// <summary>
        /// Change is raised only when the value differs, so assigning the same name again notifies
        /// nothing.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        private string normalIcon;

        /// <summary>
        /// Setting this re-evaluates Icon through OnIsSelectedChanged but raises no change for
        /// NormalIcon itself. SelectedIcon behaves the same way.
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
                    OnPropertyChanged(nameof(Icon));
                }
            }
        }

        private bool isSelected;

        /// <summary>
        /// IsSelected raises its own change first and then recomputes Icon, which may show the
        /// offline warning.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));

                    OnIsSelectedChanged();
                }
            }
        }

        private bool isRefreshing;

        /// <summary>
        /// Unlike Name and Title, this raises change on every assignment, even when the value is
        /// the same. UserName, Password, DisplayPopup, EmailForResetPassword and
        /// CollectionViewHeight behave the same way.
        /// </summary>
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        private string _userName;

        /// <summary>
        /// This is bound to the login form, read by IsFormValid and cleared after a successful
        /// login.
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

        private string _password;

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        private bool _displayPopup;

        public bool DisplayPopup
        {
            get { return _displayPopup; }
            set
            {
                _displayPopup = value;
                OnPropertyChanged(nameof(DisplayPopup));
            }
        }

        private string _emailForResetPassword;

        /// <summary>
        /// This holds the reset form's input. OnDisplayPopupCommand clears it, and it is trimmed
        /// before validation and sending.
        /// </summary>
        public string EmailForResetPassword
        {
            get { return _emailForResetPassword; }
            set
            {
                _emailForResetPassword = value;
                OnPropertyChanged(nameof(EmailForResetPassword));
            }
        }

        private ObservableCollection<ItemData> _profileList;

        /// <summary>
        /// Replacing this collection raises no property change, so bound views are not told about
        /// the new instance.
        /// </summary>
        public ObservableCollection<ItemData> ProfileList
        {
            get { return _profileList; }
            set { _profileList = value; }
        }

        private int _collectionViewHeight;

        public int CollectionViewHeight
        {
            get { return _collectionViewHeight; }
            set
            {
                _collectionViewHeight = value;
                OnPropertyChanged(nameof(CollectionViewHeight));
            }
        }
    }
}
