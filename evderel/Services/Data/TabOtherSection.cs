/*
 * Drives the Other tab, which holds a menu of information pages plus one account entry, and sends
 * each tapped entry to its view model by comparing the entry's Title with localized resource
 * strings. The constructor fills menuList with the fixed entries, but only when a connection is
 * present; offline it only shows a warning popup and leaves menuList null. Setting IsSelected
 * swaps the tab icon. If a details page was flagged, it also reselects this home tab and pops the
 * navigation stack to its root, then runs LoadData. LoadData puts Id -1 (sign in) or Id -2 (sign
 * out) at the front of the menu. Signing out through the menu also clears cart state held in
 * Global and GlobalResources.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using evderel.Constants;
using evderel.MagentoModels;
using evderel.Models;
using evderel.ViewModels;
using evderel.Contracts.Services.General;
using evderel.AppResources;
using evderel.Services;
using evderel.Contracts.Services.Data;

namespace evderel.Services.Data
{
    /// <summary>
    /// IsBusy and the MsgPopupIcone, MsgPopupMessage and MsgPopupIsOpened properties used by this
    /// class come from BaseService.
    /// </summary>
    public class TabOtherSection : BaseService, ITabOtherSection
    {

        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;
        private readonly IDialogService _dialogService;
        private readonly IConnectionService _connectionService;
        private readonly INavigationService _navigationService;
        private string title;
        /// <summary>
        /// Raises a change notification only when the new value differs, so setting the same text
        /// twice notifies once.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }


        private ObservableCollection<ItemData> _profileList;
        /// <summary>
        /// The setter raises no change notification, so bindings only see changes made inside the
        /// collection, not a new collection assigned here.
        /// </summary>
        public ObservableCollection<ItemData> ProfileList
        {
            get { return _profileList; }
            set { _profileList = value; }
        }

        private ViewModels.HomeViewModel _homeViewModel;
        public ViewModels.HomeViewModel homeViewModel
        {
            get { return _homeViewModel; }
            set { _homeViewModel = value; }
        }

        private ObservableCollection<Models.Item> _listViewItems;
        /// <summary>
        /// Unlike Title, this raises a change notification on every set, even when the same
        /// collection is assigned again.
        /// </summary>
        public ObservableCollection<Models.Item> ListViewItems
        {
            get
            {
                return _listViewItems;
            }
            set
            {
                _listViewItems = value;
                OnPropertyChanged("ListViewItems");
            }
        }

        private string name;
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
        /// Changing NormalIcon reruns OnIsSelectedChanged, so Icon is recomputed at once and, while
        /// the tab is selected, LoadData also runs again.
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
        /// <summary>
        /// Unlike NormalIcon, a change here does not recompute Icon; the new icon shows only after
        /// IsSelected or NormalIcon changes next.
        /// </summary>
        public string SelectedIcon
        {
            get { return selectedIcon; }
            set
            {
                if (selectedIcon != value)
                {
                    selectedIcon = value;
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
                    OnPropertyChanged("Icon");
                }
            }
        }

        private bool isSelected;
        /// <summary>
        /// OnIsSelectedChanged is started without await, so the setter returns before any
        /// pop-to-root navigation or LoadData has finished.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                    OnIsSelectedChanged();
                }
            }
        }



        /// <summary>
        /// Runs on every selection change, including deselection. The icon swap always happens,
        /// while the navigation and the menu reload only happen when the tab becomes selected.
        /// </summary>
        private async Task OnIsSelectedChanged()
        {
            Icon = IsSelected ? SelectedIcon : NormalIcon;

            try
            {
                // The flag is cleared before the tab switch and the pop, so a second selection
                // change arriving while the pop is still awaited does not pop again.
                if (IsSelected && Constants.Global.IsTabDetailsPage)
                {
                    Constants.Global.IsTabDetailsPage = false;

                    Helper.SelectHomeTabByIndex(MainTab.Other);

                    await _navigationService.PopToRootAsync();
                }

            }
            catch (Exception e)
            {
                // A failure here is only logged; the code goes on to LoadData, so the account
                // entry is still refreshed.
                Console.WriteLine(e);
            }

            if (IsSelected)
            {
                await LoadData();
            }
        }

        private ObservableCollection<DrawerMenuItem> _menuList;
        /// <summary>
        /// Stays null when the constructor found no connection; LoadData guards against that with
        /// null-conditional calls.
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
                OnPropertyChanged("menuList");
            }
        }



        /// <summary>
        /// Each read of this property builds a new Command instance.
        /// </summary>
        public ICommand DrawerNavBarSearchCommand
        {
            get { return new Command(OnDrawerNavBarSearchCommand); }
        }

        private async void OnDrawerNavBarSearchCommand()
        {
            // IsBusy stays true for as long as the navigation call is awaited.
            IsBusy = true;
            await _navigationService.NavigateToAsync<SearchViewModel>();
            IsBusy = false;
        }
        public ICommand GoToCartTopBarCommand
        {
            get { return new Command(OnGoToCartTopBarCommand); }
        }

        private async void OnGoToCartTopBarCommand()
        {
            await _navigationService.NavigateToAsync<CartViewModel>();
        }
        public ICommand DrawerMenuItemCommand
        {
            get { return new Command<DrawerMenuItem>(OnDrawerMenuItemCommand); }
        }

        /// <summary>
        /// Chooses the target by exact string equality between the entry's Title and the current
        /// resource values. An entry whose Title matches none of them falls through every branch
        /// and does nothing. Every matched branch first sets Global.homeViewModel.IsOpen to false
        /// before it navigates or signs out.
        /// </summary>
        private async void OnDrawerMenuItemCommand(DrawerMenuItem item)
        {
            string selectedTitle = item.Title;

            if (selectedTitle == Resources.menuABOUTUS)
            {
                Global.homeViewModel.IsOpen = false;

                // The resource title is passed as the navigation parameter, so the same
                // WebFormViewModel is reused for about us, privacy policy and terms.
                await _navigationService.NavigateToAsync<ViewModels.WebFormViewModel>(Resources.menuABOUTUS);
            }
            else if (selectedTitle == Resources.menuPRIVACYPOLICY)
            {
                Global.homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<ViewModels.WebFormViewModel>(Resources.menuPRIVACYPOLICY);
            }
            else if (selectedTitle == Resources.menuTERMS)
            {
                Global.homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<ViewModels.WebFormViewModel>(Resources.menuTERMS);
            }
            else if (selectedTitle == Resources.menuContactUs)
            {
                Global.homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<ViewModels.ContactUsViewModel>(Resources.menuContactUs);
            }
            else if (selectedTitle == Resources.menuLangauge)
            {
                Global.homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<ViewModels.ChangeLanguageViewModel>();
            }
            else if (selectedTitle == Resources.menuEditProfile)
            {
                Global.homeViewModel.IsOpen = false;

                await _navigationService.NavigateToAsync<ViewModels.EditProfileViewModel>();
            }
            else if (selectedTitle == Resources.CurrentOrder)
            {
                Global.homeViewModel.IsOpen = false;

                await _navigationService.NavigateToAsync<ViewModels.OrderCurrentViewModel>();
            }
            else if (selectedTitle == Resources.History)
            {
                Global.homeViewModel.IsOpen = false;

                await _navigationService.NavigateToAsync<ViewModels.OrderHistoryViewModel>();
            }
            else if (selectedTitle == Resources.menuSETTINGS)
            {
                Global.homeViewModel.IsOpen = false;

                await _navigationService.NavigateToAsync<ViewModels.SettingsViewModel>(Resources.menuSETTINGS);
            }
            else if (selectedTitle == Resources.menuSIGNOUT)
            {
                Global.homeViewModel.IsOpen = false;

                // The sign-out entry is also handled when no one is signed in: it then behaves
                // like the sign-in entry and opens the login page.
                if (_authenticationService.IsUserAuthenticated())
                {
                    await _authenticationService.Logout();

                    // The cart count is reset in memory first, and that zero is then written to
                    // the local cache, so the count also reads as zero after a restart.
                    Utility.GlobalResources.Current.CartCount = 0;
                    Global.GuestAddress = null;
                    await _catalogDataService.SaveCartCountToLocalCache(Utility.GlobalResources.Current.CartCount.ToString());


                    Global.homeViewModel.UpdateCartTitle();

                    Global.IsCartUpdated = true;

                    // The menu is reloaded through the home view model's tabOtherSection, so that
                    // instance's account entry is rebuilt for the new sign-in state.
                    await Global.homeViewModel.tabOtherSection.LoadData();


                    //----------update login global static variable value ---------
                    Utility.GlobalResources.Current.IsUserLoggedIn = false;
                    // Resets the login tab's label so it offers sign-in again.
                    Global.homeViewModel.tabLoginSection.Name = Resources.tabLogIn;

                    MsgPopupIcone = "\uF00C";
                    MsgPopupMessage = Resources.LogoutSuccessfully;
                    MsgPopupIsOpened = true;


                    // SingleOrDefault throws if more than one entry has the Id. If an entry with
                    // Id -2 is still present after the reload, it is turned into a sign-in entry
                    // (Id -1) in place.
                    var exitingItem = menuList.SingleOrDefault(x => x.Id == -2);

                    if (exitingItem != null)
                    {
                        exitingItem.Id = -1;
                        exitingItem.Title = Resources.menuSIGNIN;
                        exitingItem.MainTitle = Resources.menuSIGNIN;
                    }

                    // Any entry with Id -3 is removed on sign-out.
                    exitingItem = menuList.SingleOrDefault(x => x.Id == -3);

                    if (exitingItem != null)
                    {
                        menuList.Remove(exitingItem);
                    }

                    Global.homeViewModel.IsOpen = false;
                }
                else
                {
                    Global.homeViewModel.IsOpen = false;
                    await _navigationService.NavigateToAsync<ViewModels.LoginViewModel>();
                }
            }
            else if (selectedTitle == Resources.menuSIGNIN)
            {
                Global.homeViewModel.IsOpen = false;
                await _navigationService.NavigateToAsync<ViewModels.LoginViewModel>();
            }
        }


        private string _TaxAmountTitle;
        /// <summary>
        /// This and the Arrow and TaxAmount properties below raise a change notification on every
        /// set, without comparing against the old value.
        /// </summary>
        public string TaxAmountTitle
        {
            get
            {
                return _TaxAmountTitle;
            }

            set
            {
                _TaxAmountTitle = value;
                OnPropertyChanged("TaxAmountTitle");
            }
        }

        private string _Arrow;
        public string Arrow
        {
            get
            {
                return _Arrow;
            }

            set
            {
                _Arrow = value;
                OnPropertyChanged("Arrow");
            }
        }

        private string _TaxAmount;
        public string TaxAmount
        {
            get
            {
                return _TaxAmount;
            }

            set
            {
                _TaxAmount = value;
                OnPropertyChanged("TaxAmount");
            }
        }

        /// <summary>
        /// The services are stored before the connection check, so commands and LoadData can still
        /// use them when the constructor returns early offline.
        /// </summary>
        public TabOtherSection(IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService, ICatalogDataService catalogDataService, ISettingsService settingsService, IAuthenticationService authenticationService, Akavache.IBlobCache cache = null) : base(cache, connectionService, navigationService)
        {
            

            // Nothing shown in this constructor sets IsBusy back to false.
            IsBusy = true;

            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _connectionService = connectionService;
            _authenticationService = authenticationService;

            // On the offline path both Title and menuList stay unset.
            if (!_connectionService.IsConnected)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
                return;
            }

            // The title is upper-cased with the current culture's rules.
            Title = AppResources.Resources.TabTextOther.ToUpper();

            menuList = new ObservableCollection<DrawerMenuItem>();

            // The public info pages; LoadData puts the sign-in or sign-out entry in front of them.
            menuList.Add(new DrawerMenuItem() { MainTitle = Resources.menuABOUTUS, Title = Resources.menuABOUTUS, Icon = "\uF086", TargetType = typeof(ViewModels.WebFormViewModel) });
            menuList.Add(new DrawerMenuItem() { MainTitle = Resources.menuContactUs, Title = Resources.menuContactUs, Icon = "\uF095", TargetType = typeof(ViewModels.ContactUsViewModel) });
            menuList.Add(new DrawerMenuItem() { MainTitle = Resources.menuPRIVACYPOLICY, Title = Resources.menuPRIVACYPOLICY, Icon = "\uF023", TargetType = typeof(ViewModels.WebFormViewModel) });
            menuList.Add(new DrawerMenuItem() { MainTitle = Resources.menuTERMS, Title = Resources.menuTERMS, Icon = "\uF0AE", TargetType = typeof(ViewModels.WebFormViewModel) });
            menuList.Add(new DrawerMenuItem() { MainTitle = Resources.menuLangauge, Title = Resources.menuLangauge, Icon = "\uF1AB", TargetType = typeof(ViewModels.ChangeLanguageViewModel) });

        }

        /// <summary>
        /// Puts the sign-in (-1) or sign-out (-2) entry first, as the sign-in state is now.
        /// </summary>
        public async Task LoadData()
        {
            // FirstOrDefault removes only the first account entry it finds. Since LoadData inserts
            // exactly one, repeated calls keep a single account entry at index 0. For example,
            // [AboutUs, ContactUs, Privacy, Terms, Language] becomes [SignOut(-2), AboutUs, …]
            // when signed in, and a later call after logout replaces -2 with SignIn(-1).
            var accountItem = menuList?.FirstOrDefault(x => x.Id == -1 || x.Id == -2);
            if (accountItem != null)
            {
                menuList.Remove(accountItem);
            }

            if (_authenticationService.IsUserAuthenticated())
            {
                menuList?.Insert(0, new DrawerMenuItem() { Id = -2, MainTitle = Resources.menuSIGNOUT, Title = Resources.menuSIGNOUT, Icon = "\uF2F5", TargetType = typeof(ViewModels.LoginViewModel) });
            }
            else
            {
                menuList?.Insert(0, new DrawerMenuItem() { Id = -1, MainTitle = Resources.menuSIGNIN, Title = Resources.menuSIGNIN, Icon = "\uF2F6", TargetType = typeof(ViewModels.LoginViewModel) });
            }
        }

    }
}
