/*
 * Builds and drives the side drawer menu: an observable list of DrawerMenuItem entries, plus
 * commands that react when an entry or a social link is tapped. The constructor seeds a short
 * list, and UpdateLoginMenuItems rebuilds the whole list depending on whether the user is
 * authenticated. DrawerMenuItemCommand matches the tapped item's Title against localized resource
 * strings and navigates through the navigation service. Its sign-out branch also resets cart state
 * and edits the list in place into the signed-out layout, without a full rebuild. Besides the
 * list, it writes shared state such as homeViewModel, GuestAddress and IsCartUpdated.
 */
using evderel.AppResources;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Models;
using evderel.Utility;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using evderel.ViewModels;

using static evderel.Constants.Global;

namespace evderel.Services.Data
{
    public class DrawerMenuViewSection : BaseService, IDrawerMenuViewSection
    {
        /// <summary>
        /// The services are injected once through the constructor and used by the command handlers;
        /// the connection and navigation services are also handed to the base class.
        /// </summary>
        private readonly ICatalogDataService _catalogDataService;
        private readonly IDialogService _dialogService;
        private readonly IConnectionService _connectionService;
        private readonly INavigationService _navigationService;
        private IAuthenticationService _authenticationService;

        /// <summary>
        /// Backing list for menuList. Bound views see changes through the collection's own Add,
        /// Remove and Clear notifications, because the menuList setter raises no property change.
        /// </summary>
        private ObservableCollection<DrawerMenuItem> _menuList;
        private string name;
        private string icon;

        /// <summary>
        /// Each read of this property builds a new Command. The parameter is compared through
        /// ToString against fixed keys, and a key that matches none of them opens nothing.
        /// </summary>
        public ICommand SocialCommand => new Command<object>(OnSocialCommand);
        async void OnSocialCommand(object param)
        {
            if (param.ToString() == "social_snap")
            {
                // Device.OpenUri hands the address to the platform to open outside the app; the
                // same call is used in every branch.
                Device.OpenUri(new Uri("http://www.google.com/"));
            }
            else if (param.ToString() == "social_twitter")
            {
                Device.OpenUri(new Uri("https://twitter.com/examplevendor"));
            }
            else if (param.ToString() == "social_google")
            {
                Device.OpenUri(new Uri("http://www.google.com/"));
            }
            else if (param.ToString() == "social_facebook")
            {
                Device.OpenUri(new Uri("https://www.facebook.com/ExampleVendor.Online"));
            }
            else if (param.ToString() == "PoweredBy")
            {
                Device.OpenUri(new Uri("http://www.vendor.example"));
            }
        }
        
        /// <summary>
        /// Same pattern as SocialCommand: a fresh Command on each read, with the tapped
        /// DrawerMenuItem as the parameter.
        /// </summary>
        public ICommand DrawerMenuItemCommand => new Command<DrawerMenuItem>(OnDrawerMenuItemCommand);
		async void OnDrawerMenuItemCommand(DrawerMenuItem item)
        {
            // Matching is by the localized Title, so a Title that is changed without updating the
            // matching branch here turns that item into a no-op.
            var title = item.Title;

            // Every branch first sets homeViewModel.IsOpen to false, before any navigation starts.
            // The four web pages share WebFormViewModel and differ only by the resource string
            // passed as the navigation parameter.
            if (title == Resources.menuABOUTUS)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<WebFormViewModel>(Resources.menuABOUTUS);
            }
            else if (title == Resources.menuPRIVACYPOLICY)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<WebFormViewModel>(Resources.menuPRIVACYPOLICY);
            }
            else if (title == Resources.menuTERMS)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<WebFormViewModel>(Resources.menuTERMS);
            }
            else if (title == Resources.menuContactUs)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<WebFormViewModel>(Resources.menuContactUs);
            }
            else if (title == Resources.menuLangauge)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<ChangeLanguageViewModel>();
            }
            else if (title == Resources.menuEditProfile)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<EditProfileViewModel>();
            }
            else if (title == Resources.CurrentOrder)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<OrderCurrentViewModel>();
            }
			else if (title == Resources.History)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<OrderHistoryViewModel>();
            }
            else if (title == Resources.menuWHATSNEW)
            {
                homeViewModel.IsOpen = false;
                // This entry does not navigate; it forwards the "NewProducts" key to the home tab
                // section's more command, and the call is not awaited.
                Constants.Global.TabHomeSection.OnMoreCommand("NewProducts");
            }
            else if (title == Resources.menuSETTINGS)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<SettingsViewModel>(Resources.menuSETTINGS);
            }
            else if (title == Resources.menuSIGNOUT)
            {
                homeViewModel.IsOpen = false;

                // A sign-out entry can still be tapped after the session has ended; in that case
                // it goes to the login page instead of logging out again.
                if (_authenticationService.IsUserAuthenticated())
                {
                    await _authenticationService.Logout();

                    // The count is reset to 0 before it is saved, so the local cache receives the
                    // string "0" and the cart title update below reflects the cleared cart.
                    GlobalResources.Current.CartCount = 0;
                    GuestAddress = null;
                    await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());
                    homeViewModel.UpdateCartTitle();

                    // IsCartUpdated is set before the other tab section reloads its data.
                    IsCartUpdated = true;
                    await homeViewModel.tabOtherSection.LoadData();

                    GlobalResources.Current.IsUserLoggedIn = false;
                    await _dialogService.ShowDialog(Resources.LogoutSuccessfully, "", Resources.OK);
                    // SingleOrDefault throws if two items share an Id, so the Ids -1, -2 and -3
                    // must stay unique in the list. The sign-out item is turned into the sign-in
                    // item in place, which keeps its position at the top.
                    var signOutItem = menuList.SingleOrDefault(x => x.Id == -2);
                    if (signOutItem != null)
                    {
                        signOutItem.Id = -1;
                        signOutItem.Title = Resources.menuSIGNIN;
                        signOutItem.MainTitle = Resources.menuSIGNIN;
                    }
                    // The edit profile entry (Id -3) is removed here, and so are the current order
                    // and history entries added at sign-in.
                    var editProfileItem = menuList.SingleOrDefault(x => x.Id == -3);
                    if (editProfileItem != null)
                    {
                        menuList.Remove(editProfileItem);
                    }
                    // ToList copies the matches first, because removing from the
                    // ObservableCollection while enumerating it directly would throw
                    // InvalidOperationException.
                    foreach (var orderItem in menuList.Where(x => x.Title == Resources.CurrentOrder || x.Title == Resources.History).ToList())
                    {
                        menuList.Remove(orderItem);
                    }
                    homeViewModel.IsOpen = false;
                }
                else
                {
                    homeViewModel.IsOpen = false;
                    await _navigationService.NavigateToAsync<LoginViewModel>();
                }
            }
            else if (title == Resources.menuSIGNIN)
            {
                homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<LoginViewModel>();
            }
        }

        
        
		/// <summary>
		/// The optional cache is forwarded to the base class together with the connection and
		/// navigation services.
		/// </summary>
		public DrawerMenuViewSection(IConnectionService connectionService, INavigationService navigationService,
            IDialogService dialogService, ICatalogDataService catalogDataService, IAuthenticationService authenticationService, Akavache.IBlobCache cache = null) : base(cache, connectionService, navigationService)
        {
            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _connectionService = connectionService;
            _authenticationService = authenticationService;

            // Seeds only four entries with their own icon names. UpdateLoginMenuItems clears them,
            // so the sign-in or sign-out entry appears only after that method is called.
            menuList = new ObservableCollection<DrawerMenuItem>();
            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuABOUTUS, Title = Resources.menuABOUTUS, Icon = "menu_aboutus", TargetType = typeof(WebFormViewModel) });
            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuPRIVACYPOLICY, Title = Resources.menuPRIVACYPOLICY, Icon = "account_change_password", TargetType = typeof(WebFormViewModel) });
            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuTERMS, Title = Resources.menuTERMS, Icon = "menu_terms", TargetType = typeof(WebFormViewModel) });
            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuLangauge, Title = Resources.menuLangauge, Icon = "other_language", TargetType = typeof(ChangeLanguageViewModel) });
	    }

        /// <summary>
        /// Rebuilds the list from scratch in a fixed order: account entries, then What's New,
        /// Settings, the four web pages and Language. A signed-out user gets 8 items and a
        /// signed-in user 11. Because it clears first, calling it twice gives the same list, not
        /// duplicates.
        /// </summary>
        public void UpdateLoginMenuItems()
        {
            menuList?.Clear(); 

            // Ids mark the account entries: -1 for sign-in, -2 for sign-out and -3 for edit
            // profile. The sign-out branch of DrawerMenuItemCommand finds them by these values.
            if (!_authenticationService.IsUserAuthenticated())
            {
                menuList?.Add(new DrawerMenuItem { Id = -1, MainTitle = Resources.menuSIGNIN, Title = Resources.menuSIGNIN, Icon = "menu_login1", TargetType = typeof(LoginViewModel) });
            }
            else
            {
                menuList?.Add(new DrawerMenuItem { Id = -2, MainTitle = Resources.menuSIGNOUT, Title = Resources.menuSIGNOUT, Icon = "menu_login1", TargetType = typeof(LoginViewModel) });
                menuList?.Add(new DrawerMenuItem { Id = -3, MainTitle = Resources.menuEditProfile, Title = Resources.menuEditProfile, Icon = "menu_profile", TargetType = typeof(EditProfileViewModel) });
            
                // The order entries carry no Id, so sign-out finds and removes them by Title
                // instead.
                menuList.Add(new DrawerMenuItem { MainTitle = Resources.CurrentOrder, Title = Resources.CurrentOrder, Icon = "menu_current_order", TargetType = typeof(OrderCurrentViewModel) });
                menuList.Add(new DrawerMenuItem { MainTitle = Resources.History, Title = Resources.History, Icon = "menu_history", TargetType = typeof(OrderHistoryViewModel) });
            }

            // DrawerMenuItemCommand does not read TargetType. What's New, for instance, is tagged
            // with FilterItemsViewModel but is handled through the home tab section.
            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuWHATSNEW, Title = Resources.menuWHATSNEW, Icon = "menu_whatsnew1", TargetType = typeof(FilterItemsViewModel) });
            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuSETTINGS, Title = Resources.menuSETTINGS, Icon = "menu_settings1", TargetType = typeof(SettingsViewModel) });

            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuABOUTUS, Title = Resources.menuABOUTUS, Icon = "menu_aboutus1", TargetType = typeof(WebFormViewModel) });
            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuPRIVACYPOLICY, Title = Resources.menuPRIVACYPOLICY, Icon = "menu_privacy1", TargetType = typeof(WebFormViewModel) });
            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuTERMS, Title = Resources.menuTERMS, Icon = "menu_terms1", TargetType = typeof(WebFormViewModel) });
            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuContactUs, Title = Resources.menuContactUs, Icon = "menu_contact1", TargetType = typeof(WebFormViewModel) });

            menuList.Add(new DrawerMenuItem { MainTitle = Resources.menuLangauge, Title = Resources.menuLangauge, Icon = "menu_language1", TargetType = typeof(ChangeLanguageViewModel) });
	    }

        /// <summary>
        /// Replacing the collection raises no change notification. The class itself only changes
        /// the contents of the instance created in the constructor.
        /// </summary>
        public ObservableCollection<DrawerMenuItem> menuList
        {
            get
            {
				return _menuList;
			}
            set
            {
                _menuList = value;
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged only when the value actually differs, so assigning the
        /// same string does nothing.
        /// </summary>
        public string Name
        {
            get
            {
               return name;
            }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged(nameof(this.Name));
                }
            }
        }

        /// <summary>
        /// Same pattern as Name. This Icon belongs to the section itself and is separate from each
        /// menu item's Icon.
        /// </summary>
        public string Icon
        {
            get
            {
                return icon;
            }
            set
            {
                if (icon != value)
                {
                    icon = value;
                    OnPropertyChanged(nameof(this.Icon));
                }
            }
        }
    }
}
