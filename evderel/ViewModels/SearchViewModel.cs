/*
 * Runs a product search and shows the results as a paged list. ApplyFilterCommand resets the
 * paging, empties the filters and the list, copies SearchText into searchList and calls LoadData.
 * The load-more commands step the page number forward and load again, and RefreshCommand reloads
 * from page 1 after a short delay. LoadData fetches one page from the catalog service, merges it
 * into ListViewItems and sets bLastPage, which a two-second timer clears again. IsBusy prevents
 * overlapping loads, and bAllowLoadMore blocks paging until a load succeeds.
 */
#region Using Directives

using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq;
using evderel.ViewModels.Base;
using evderel.Models;
using evderel.Contracts.Services.General;
using evderel.Contracts.Services.Data;
using System;
using evderel.Constants;
using evderel.MagentoModels;
using evderel.Services;
using evderel.Utility;
using System.ComponentModel;
using System.Timers;
using Telerik.XamarinForms.Input;
using System.Security.Principal;
using Plugin.Multilingual;
using Newtonsoft.Json;

#endregion

namespace evderel.ViewModels
{
    public class SearchViewModel : ViewModelBase
    {
        #region Fields

        private readonly ICatalogDataService _catalogDataService;
        private IAuthenticationService _authenticationService;
        HomeViewModel _homeViewModel;
        /// <summary>
        /// Set by LoadData when the helper reports the last page, and cleared two seconds later by
        /// TimerElapsedResetLastPage so that paging can try again.
        /// </summary>
        bool bLastPage = false;
        /// <summary>
        /// The item whose cart animation ran last. The 500 ms timer acts on it, and a tap on
        /// another item hides the previous item's icon.
        /// </summary>
        Item itemMenuTimerElapsed;
        private bool _isOpened;
        const int MaximumItemCount = 50;
        const int PageSize = 10;
        /// <summary>
        /// The number of seconds RefreshDataAsync waits before reloading.
        /// </summary>
        const int RefreshDuration = 1;
        private string _searchText;
        /// <summary>
        /// Set to false by a filter apply or a back navigation, and set to true again by LoadData
        /// after a load without exceptions.
        /// </summary>
        private bool bAllowLoadMore = true;
        private bool _bCloseFilterPane;
        /// <summary>
        /// Carries the search text, the filter lists and CurrentPage to the catalog service; one
        /// instance is reused for every load.
        /// </summary>
        private SearchList searchList = new SearchList();

        public ICommand GridItemTappedCommand => new Command<Item>(OnGridItemTappedCommand);

        /// <summary>
        /// Fetches the full details by SKU before navigating. The popup is hidden before the result
        /// is checked, so it closes on both outcomes.
        /// </summary>
        private async void OnGridItemTappedCommand(Item item)
        {
            DisplayProgressPopup = true;

            evderel.Models.ItemDetails itemDetails = await _catalogDataService.Item_GetBySku(item.Sku);
            DisplayProgressPopup = false;
            if (itemDetails != null)
            {
                await NavigationService.NavigateToAsync<ItemDetailViewModel>(itemDetails);
            }
            else
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.FaildTryAgain;
                MsgPopupIsOpened = true;
            }

           
        }


        public ICommand LoadMoreCommand => new Command<object>(OnLoadMoreCommand);

        private async void OnLoadMoreCommand(object obj)
        {
            // There is nothing to page until a first search has shown results.
            if (ListViewItems == null || ListViewItems.Count == 0)
                return;

            if (searchList == null || IsBusy)
                return;

            IsBusy = true;

            // The page is advanced first and stepped back when loading is not allowed. For
            // example, on page 2 with bLastPage set, it goes to 3 and then back to 2.
            searchList.CurrentPage++;
            if (bAllowLoadMore && !bLastPage)
            {
                await LoadData();
            }
            else
            {
                searchList.CurrentPage--;
            }

            IsBusy = false;
        }

        public ICommand AddToCartCommand => new Command<Item>(OnAddToCartCommand);

        private async void OnAddToCartCommand(Item itemMenu)
        {
            // Any type other than "simple" opens the detail page with the list item instead of
            // being added to the cart.
            if (itemMenu.Type_id != "simple")
            {
               await NavigationService.NavigateToAsync<ItemDetailViewModel>(itemMenu);
                return;
            }

                // Shows the cart animation on this item. Device.StartTimer keeps calling its
                // callback while the callback returns true.
                itemMenu.AnimationIcon = "elephant_cart.gif";
                itemMenu.IconOpacity = 1;

                if (itemMenuTimerElapsed != null && itemMenuTimerElapsed.Id != itemMenu.Id)
                {
                    itemMenuTimerElapsed.IconOpacity = 0;
                }

                itemMenuTimerElapsed = itemMenu;

                Device.StartTimer(new TimeSpan(0, 0, 0, 0, 500), () =>
                {
                    // The lambda reads the field on every tick, so a later tap points a running
                    // timer at the newer item.
                    return Helper.HideAnimationTimerElapsed(itemMenuTimerElapsed);
                });

                // A null result is reported as out of stock. Otherwise the global cart count takes
                // items_qty from the returned totals.
                MagentoModels.CartTotalRootObject cartMagento = await _catalogDataService.SaveCartItem(itemMenu, Constants.OperationType.Add);

                if (cartMagento != null)
                {
                    Utility.GlobalResources.Current.CartCount = cartMagento.items_qty;
                    DialogService.ShowToast(AppResources.Resources.ProductAddedToCart);
                }
                else
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = AppResources.Resources.OutOfStock;
                    MsgPopupIsOpened = true;
                };

        }

        public ICommand DrawerNavBarTappedCommand => new Command(OnDrawerNavBarTappedCommand);

        private async void OnDrawerNavBarTappedCommand()
        {
            IsBusy = true;
            // Blocks further load-more requests while the page is left.
            bAllowLoadMore = false;
            await NavigationService.PopToAsync();
            IsBusy = false;
            return;
        }

        public ICommand ApplyFilterCommand => new Command(OnApplyFilterCommand);

        private async void OnApplyFilterCommand()
        {
            IsBusy = true;
            // Paging restarts for the new search: the last-page flag is cleared and CurrentPage is
            // set to 0 before the first load.
            bLastPage = false;
            bAllowLoadMore = false;
            List<Item> itemsList = new List<Item>();
            searchList.CurrentPage = 0;
            if (ListViewItems != null)
                Helper.ClearObservableCollection(ListViewItems);

           

            // Every filter list is replaced with an empty one, so an applied search is driven by
            // the text alone.
            searchList.Brand = new List<Item>();
            searchList.Category = new List<Item>();
            searchList.Type = new List<Item>();
            searchList.Age = new List<Item>();
            searchList.Color = new List<Item>();
            searchList.SearchText = SearchText;
            searchList.CategoryList = CategoryListType.Search;
            
            if (searchList != null)
                await LoadData();


            IsBusy = false;
        }

        #endregion

        #region Constructor

        public SearchViewModel(
            IConnectionService connectionService,
            INavigationService navigationService,
            IAuthenticationService authenticationService,
            ICatalogDataService catalogDataService,
            IDialogService dialogService)
            : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _catalogDataService = catalogDataService;

            // Checked once, at construction. The warning popup opens, but the view model is still
            // fully built.
            if (!ConnectionService.IsConnected)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
            }

           
        }

        public override async Task InitializeAsync(object data)
        {
        }

        #endregion


        #region Private Helpers

        private async Task LoadData()
        {
            try
            {
                // Stays null when bLastPage was already set, and SetItemMenuContent is then called
                // with null.
                List<Item> itemsList = null;
                bool bAdded = false;
                if (!bLastPage)
                {
                     itemsList = await _catalogDataService.GetAllItems_SearchItems_Async(searchList);
                    // The helper's first result decides whether new items are appended and its
                    // third whether paging stops; its second result is discarded.
                    if(itemsList != null)
                    {
                        (bAdded, _, bLastPage) = Helper.CheckIfOnlineHaveUpdates(ListViewItems, itemsList);
                        // An empty answer shows the no-data title under the list, as the category list does.
                        if (itemsList.Count == 0)
                            EmptyItemsTitle = AppResources.Resources.NoDataFound;
                    }
                }

                // On the last page the counter steps back, so once the two-second timer clears
                // bLastPage, a later load-more asks for the same page again.
                if(bLastPage)
                {
                    searchList.CurrentPage--;
                    Device.StartTimer(new TimeSpan(0, 0, 0, 0, 2000), new Func<bool>(TimerElapsedResetLastPage));
                }


                var itemMenuList = Helper.SetItemMenuContent(itemsList);

                // The first load assigns the whole collection. Later loads append only when the
                // helper reported new items.
                if (ListViewItems == null)
                    ListViewItems = itemMenuList;
                else
                {
                    if (bAdded)
                    {
                        itemMenuList.ToList()
                                .ForEach(x => ListViewItems.Add(x));
                    }
                   
                }

                // Paging is re-enabled only after a load that threw no exception.
                bAllowLoadMore = true;
            
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e);
                // The page counter steps back so the next load asks for the failed page again.
                searchList.CurrentPage--;
                await ShowFailMsg(AppResources.Resources.FaildTryAgain);
            }

        }
        /// <summary>
        /// Returning false makes Device.StartTimer run this only once; the flag is cleared on the
        /// main thread.
        /// </summary>
        private bool TimerElapsedResetLastPage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                bLastPage = false;
            });
            return false;
        }
        private async Task GetNextPage()
        {

            // The IsBusy guard stops overlapping page fetches, as in OnLoadMoreCommand.
            if (IsBusy)
                return;

            IsBusy = true;

            if (searchList != null)
            {

                searchList.CurrentPage++;
                if (bAllowLoadMore && !bLastPage)
                {
                    await LoadData();
                }
                else
                {
                    searchList.CurrentPage--;
                }
            }           

            IsBusy = false;
        }

        private async Task RefreshData()
        {

            if (IsBusy)
                return;

            IsBusy = true;

            if (searchList != null)
            {
                // Refresh starts again from page 1 with the list emptied and the last-page flag
                // cleared.
                searchList.CurrentPage = 1;
                bLastPage = false;
                Helper.ClearObservableCollection(ListViewItems);
                await LoadData();
            }

            IsBusy = false;

        }
        #endregion
        #region Public Properties

        public HomeViewModel homeViewModel
        {
            get { return _homeViewModel; }
            set { _homeViewModel = value; }
        }

        /// <summary>
        /// The value changes only while _bCloseFilterPane is true; at any other time an assignment
        /// is dropped without a notification.
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpened; }
            set
            {
                if (_bCloseFilterPane)
                {
                    _isOpened = value;
                    OnPropertyChanged(nameof(IsOpen));
                }
            }
        }
       
        public string SearchText
        {
            get
            {
                return _searchText ;
            }
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        bool isRefreshing;

        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// Each read of this property returns a new Command.
        /// </summary>
        public ICommand RefreshCommand => new Command(
                    async () =>
                    {
                        await RefreshDataAsync();
                    });

        public ICommand LoadMoreDataCommand => new Command(
           async () =>
           {
             await LoadMoreData();
           });
        #endregion

        /// <summary>
        /// IsRefreshing stays true through the one-second delay and the reload. If RefreshData
        /// returns early because IsBusy is set, the indicator still clears.
        /// </summary>
        private async Task RefreshDataAsync()
        {

            IsRefreshing = true;
            await Task.Delay(TimeSpan.FromSeconds(RefreshDuration));

            await RefreshData();

            IsRefreshing = false;
        }

        private async Task LoadMoreData()
        {
            await GetNextPage();
        }
    }
}
