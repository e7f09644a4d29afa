/*
 * Lists catalog items for one search category: it shows the item list handed in on navigation,
 * then checks the server and replaces the list only if a shown field differs, caching the fetched
 * result. InitializeAsync builds the shared SearchList from the global search category state and
 * queues LoadItemsByCategoryId to run on the main thread. Load-more runs GetNextPage then
 * LoadData, and pull-to-refresh runs RefreshDataAsync, RefreshData, then LoadData. IsBusy keeps
 * these loads from overlapping, and bLastPage, bAllowLoadMore and searchList.CurrentPage carry
 * paging state between them. Tapping an item opens its details, and add-to-cart posts simple items
 * straight to the cart.
 */
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.MagentoModels;
using evderel.Models;
using evderel.Services;
using evderel.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using evderel.ViewModels.Base;
using System.Threading;
using System.ComponentModel;

namespace evderel.ViewModels
{
    public class FilterItemsViewModel : ViewModelBase
    {
        readonly ICatalogDataService _catalogDataService;
        public ICommand GridItemTappedCommand => new Command<Item>(OnGridItemTappedCommand);
        public ITabHomeSection tabHomeSection { get; private set; }
        public ITabShopSection tabShopSection { get; private set; }
        public ITabPromotionSection tabPromotionSection { get; private set; }

        public ITabLoginSection tabLoginSection { get; private set; }

        public ITabOtherSection tabOtherSection { get; private set; }

        private IAuthenticationService _authenticationService;
        /// <summary>
        /// Becomes true once a load reports no further pages or an empty result, and stops
        /// GetNextPage from loading; TimerElapsedResetLastPage or RefreshData clear it again.
        /// </summary>
        private bool bLastPage = false;
        private Item itemMenuTimerElapsed;
        private const int MaximumItemCount = 50;
        private const int PageSize = 10;
        /// <summary>
        /// Seconds RefreshDataAsync waits before reloading, so with 1 the spinner shows for at
        /// least one second.
        /// </summary>
        private const int RefreshDuration = 1;
        /// <summary>
        /// Fetches the full details by Sku and navigates with them, not with the tapped list item;
        /// a null result or any exception shows the failure dialog, and the finally block hides the
        /// progress popup on every path.
        /// </summary>
        async void OnGridItemTappedCommand(Item item)
        {
            try
            {
                DisplayProgressPopup = true;
                ItemDetails itemDetails = await _catalogDataService.Item_GetBySku(item.Sku);
                DisplayProgressPopup = false;


                if (itemDetails != null)
                    await NavigationService.NavigateToAsync<ItemDetailViewModel>(itemDetails);
                else
                {
                    await DialogService.ShowDialog(Resources.FaildTryAgain, "", Resources.OK);
                } }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                await DialogService.ShowDialog(Resources.FaildTryAgain + " : " + ex.Message, "", Resources.OK);
            }
            finally { DisplayProgressPopup = false; }
        }

        public ICommand AddToCartCommand => new Command<Item>(OnAddToCartCommand);
        /// <summary>
        /// Only items whose Type_id is "simple" are added to the cart directly; any other type goes
        /// to the detail page with the list item itself, and nothing is posted.
        /// </summary>
        async void OnAddToCartCommand(Item itemMenu)
        {
            if (itemMenu.Type_id != "simple")
            {
                await NavigationService.NavigateToAsync<ItemDetailViewModel>(itemMenu);
                return;
            }

            try
            {
                DisplayProgressPopup = true;
                CartTotalRootObject cartItem = await _catalogDataService.SaveCartItem(itemMenu, OperationType.Add);
                // A null cart result is shown as out of stock through the message popup, while
                // success copies items_qty into the global cart count; exceptions are only logged,
                // with no dialog.
                if (cartItem != null)
                {
                    GlobalResources.Current.CartCount = cartItem.items_qty;
                    DialogService.ShowToast(Resources.ProductAddedToCart);
                }
                else
                {
                    DisplayProgressPopup = false;
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.OutOfStock;
                    MsgPopupIsOpened = true;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
            finally { DisplayProgressPopup = false; }
        }

        public ICommand DrawerNavBarTappedCommand => new Command(OnDrawerNavBarTappedCommand);
        /// <summary>
        /// Clearing bAllowLoadMore before the pop makes any later GetNextPage undo its page step
        /// instead of loading, and IsBusy keeps refresh and paging out while the pop is awaited.
        /// </summary>
        async void OnDrawerNavBarTappedCommand()
        {
            IsBusy = true;
            bAllowLoadMore = false;
            await NavigationService.PopToAsync();
            IsBusy = false;
        }

        #region Refresh View Implementation
        /// <summary>
        /// Set back to true after each successful initial load, server check and LoadData; only the
        /// drawer tap sets it false.
        /// </summary>
        bool bAllowLoadMore = true;
        int itemCount = PageSize;
        public ICommand RefreshCommand => new Command(async () => await RefreshDataAsync());

        /// <summary>
        /// IsRefreshing stays true across the delay and reload even when RefreshData returns at
        /// once because another load holds IsBusy.
        /// </summary>
        async Task RefreshDataAsync()
        {
            IsRefreshing = true;
            await Task.Delay(TimeSpan.FromSeconds(RefreshDuration));
            await RefreshData();
            IsRefreshing = false;
        }

        public ICommand LoadMoreDataCommand => new Command(async () => await LoadMoreData());
        async Task LoadMoreData()
        {
            await GetNextPage();
        }
        #endregion Refresh View Implementation

        /// <summary>
        /// The single search state shared by every load; its CurrentPage is the page cursor that
        /// GetNextPage, LoadData and RefreshData move, and InitializeAsync replaces it.
        /// </summary>
        private SearchList searchList = new SearchList();
        public FilterItemsViewModel(IConnectionService connectionService, INavigationService navigationService, IAuthenticationService authenticationService, ICatalogDataService catalogDataService, IDialogService dialogService, ITabHomeSection _tabHomeSection, ITabShopSection _tabShopSection, ITabLoginSection _tabLoginSection, ITabPromotionSection _tabPromotionSection, ITabOtherSection _tabOtherSection, IDrawerMenuViewSection _drawerMenuViewSection)
            : base(connectionService, navigationService, dialogService)
        {

            // Starting busy makes GetNextPage and RefreshData return early until InitializeAsync
            // clears IsBusy.
            IsBusy = true;

            _authenticationService = authenticationService;
            _catalogDataService = catalogDataService;
            Global.IsTabDetailsPage = true;
            tabHomeSection = _tabHomeSection;
            tabHomeSection.Name = AppResources.Resources.TabTextHome;
            tabHomeSection.NormalIcon = "tab_feature";
            tabHomeSection.SelectedIcon = "tab_feature_selected";

            tabShopSection = _tabShopSection;
            tabShopSection.Name = AppResources.Resources.TabTextShop;
            tabShopSection.NormalIcon = "tab_shop";
            tabShopSection.SelectedIcon = "tab_shop_selected";


            tabOtherSection = _tabOtherSection;
            tabOtherSection.Name = AppResources.Resources.TabTextOther;
            tabOtherSection.NormalIcon = "tab_more";
            tabOtherSection.SelectedIcon = "tab_more_selected";

            tabLoginSection = _tabLoginSection;
            // The login tab label is picked from the login state at construction time and is not
            // updated here if that state changes later.
            tabLoginSection.Name = GlobalResources.Current.IsUserLoggedIn ? AppResources.Resources.TabMyAccount : AppResources.Resources.tabLogIn;
            tabLoginSection.NormalIcon = "tab_logIn";
            tabLoginSection.SelectedIcon = "tab_logIn_selected";
            tabPromotionSection = _tabPromotionSection;
            tabPromotionSection.Name = AppResources.Resources.TabTextPromotion;
            tabPromotionSection.NormalIcon = "tab_offer";
            tabPromotionSection.SelectedIcon = "tab_offer_selected";
        }

        /// <summary>
        /// Only a List&lt;Item&gt; payload is handled; any other data just clears IsBusy and leaves
        /// Title and the list unset.
        /// </summary>
        public async override Task InitializeAsync(object data)
        {
            IsBusy = false;
            List<Item> itemData = data as List<Item>;
            if (itemData != null)
            {
                Title = Constants.Global.SearchCategoryName;

                #region News, Trends, BestSeller
                // The filter lists start empty, so the search carries only the category id, when
                // it is non-zero, and the special list type.
                searchList = new SearchList();
                searchList.Brand = new List<Item>();
                searchList.Category = new List<Item>();
                searchList.Type = new List<Item>();
                searchList.Age = new List<Item>();
                searchList.Color = new List<Item>();

                if (Constants.Global.SearchCategoryId != 0)
                {
                    searchList.Category.Add(new Item { Id = Constants.Global.SearchCategoryId, Brand = Title });
                }
                // The special list type is chosen by exact match of the global category name
                // against the localized names, so a name that differs in any character falls
                // through to a plain category search.
                if (Constants.Global.SearchCategoryName == Resources.NewProducts)
                {
                    searchList.CategoryList = CategoryListType.NewProducts;
                }
                else if (Constants.Global.SearchCategoryName == Resources.Trends)
                {
                    searchList.CategoryList = CategoryListType.Trends;
                }
                else if (Constants.Global.SearchCategoryName == Resources.BestSeller)
                {
                    searchList.CategoryList = CategoryListType.BestSeller;
                }
                #endregion

                // Passed items are shown at once; the server check below can replace them later.
                ListViewItems = Helper.SetItemMenuContent(itemData);


                if (itemData.Count != 0)
                {
                    (_, _, bLastPage) = Helper.CheckIfOnlineHaveUpdates(ListViewItems, itemData);
                    bAllowLoadMore = true;
                }
                if (itemData.Count == 0)
                {
                    EmptyItemsTitle = Resources.NoDataFound;
                    bLastPage = true;

                }
                #region Single Thread
                // The pool thread only posts back to the main thread, so LoadItemsByCategoryId
                // runs there unawaited and InitializeAsync returns before the server check ends.
                _ = ThreadPool.QueueUserWorkItem(o =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (searchList != null) await LoadItemsByCategoryId(searchList);
                    });
                });
                #endregion Single Thread
            }
        }
        /// <summary>
        /// Fetches with the same SearchList and rebuilds each item's name, image, formatted price
        /// and short description the way the list shows them, stopping the comparison at the first
        /// difference. An item missing from the list makes item_old null, so any non-null field
        /// counts as a difference.
        /// </summary>
        private async Task LoadItemsByCategoryId(SearchList searchList)
        {
            try
            {
                List<Item> itemData = await _catalogDataService.GetAllItems_SearchItems_Async(searchList);
            if (itemData != null)
            {
                
                    bool bIsUpdatesFound = false;
                    itemData.ForEach(x =>
                    {
                        if (!bIsUpdatesFound)
                        {
                            Item item_old = ListViewItems.FirstOrDefault(y => y.Id == x.Id);
                            // The image path is the item's small_image custom attribute appended
                            // to a fixed cache base; SingleOrDefault throws if two such attributes
                            // exist, and the catch below then shows the failure dialog.
                            string Image = "http://www.shop.example/pub/media/catalog/product/cache/13b388363e42d6e34162c5acc44d539d/" + x.Custom_attributes.Where(z => z.attribute_code == "small_image").Select(c => c.value).SingleOrDefault()?.ToString();
                            // Example: Price 12.5 with CurrentRate 3 gives " 37.500 " plus the
                            // dollar label; when the current currency is not Dollar, the raw price
                            // " 12.500 " with the local currency label is used instead.
                            string PriceFormatted = $@" {x.Price * Helper.CurrentRate:#0.000} " + Resources.CurrencyDollar;
                            if (Helper.CurrentCurrency != Currency.Dollar.ToString()) PriceFormatted = $@" {x.Price:#0.000} " + Resources.Currency;
                            string ShortDescription = x.Custom_attributes?.Where(y => y.attribute_code == "short_description").SingleOrDefault()?.value?.ToString();
                            if (!string.IsNullOrEmpty(ShortDescription)) ShortDescription = Helper.HtmlToPlainText(ShortDescription).Replace("\r\n", " ");

                            // HTML is reduced to plain text with CRLF turned into spaces, then
                            // anything over 120 characters is cut to its first 120 plus "..",
                            // matching the stored list text.
                            if (ShortDescription?.Length > 120) ShortDescription = ShortDescription?.Substring(0, 120) + "..";
                             if (item_old?.Name != x.Name || item_old?.Image != Image || item_old?.PriceFormatted != PriceFormatted || item_old?.ShortDescription != ShortDescription)
                                bIsUpdatesFound = true;
                        }
                    });
                    // Without a difference the shown collection is left untouched; with one it is
                    // cleared and rebuilt, and the last-page state is recomputed from the fetched
                    // data.
                    if (bIsUpdatesFound)
                    {
                        Helper.ClearObservableCollection(this.ListViewItems);
                        this.ListViewItems = Helper.SetItemMenuContent(itemData);

                        if (itemData.Count != 0)
                        {
                            (_, _, bLastPage) = Helper.CheckIfOnlineHaveUpdates(ListViewItems, itemData);
                            bAllowLoadMore = true;
                        }
                        if (itemData.Count == 0)
                        {
                            EmptyItemsTitle = Resources.NoDataFound;
                            bLastPage = true;

                        }
                    }
                    // The cache write happens whether or not updates were found, drops null values
                    // and expires a year from now. The key is the localized special-list name, or
                    // else the first category id; a plain search with no category is not cached.
                    string allItems = JsonConvert.SerializeObject(itemData, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                if (Constants.Global.SearchCategoryName == Resources.NewProducts)
                    await _catalogDataService.SetIntoCache("CategoryItems_" + Resources.NewProducts, allItems, DateTime.Now.AddYears(1));
                else if (Constants.Global.SearchCategoryName == Resources.Trends)
                    await _catalogDataService.SetIntoCache("CategoryItems_" + Resources.Trends, allItems, DateTime.Now.AddYears(1));
                else if (Constants.Global.SearchCategoryName == Resources.BestSeller)
                    await _catalogDataService.SetIntoCache("CategoryItems_" + Resources.BestSeller, allItems, DateTime.Now.AddYears(1));
                else if (searchList?.Category?.Count != 0)
                    await _catalogDataService.SetIntoCache("CategoryItems_" + searchList?.Category?[0].Id, allItems, DateTime.Now.AddYears(1));

            }
            else await DialogService.ShowDialog(Resources.FaildTryAgain, "", Resources.OK);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                // The check runs unobserved on the main thread, so a failure is shown as a null result is, not rethrown.
                await DialogService.ShowDialog(Resources.FaildTryAgain, "", Resources.OK);
            }
        }
        /// <summary>
        /// LoadData fetches only while bLastPage is false; otherwise itemData stays null and only
        /// the page step-back below runs. CheckIfOnlineHaveUpdates reports whether new items were
        /// added and whether this was the last page.
        /// </summary>
        private async Task LoadData(SearchList searchList)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            try
            {
                List<Item> itemData = null;
                bool bAdded = false;
                if (!bLastPage)
                {
                    itemData = await _catalogDataService.GetAllItems_SearchItems_Async(searchList);
                    if (itemData != null)
                    {
                        if (itemData.Count != 0) (bAdded, _, bLastPage) = Helper.CheckIfOnlineHaveUpdates(ListViewItems, itemData);
                    }
                    if (itemData != null)
                    {
                        // An empty page marks the end and returns before the page step-back and
                        // before bAllowLoadMore is set again.
                        if (itemData.Count == 0)
                        {
                            EmptyItemsTitle = Resources.NoDataFound;
                            bLastPage = true;
                            return;
                        }
                    }
                }
                if (bLastPage)
                {
                    // Example: GetNextPage moves page 3 to 4, and if 4 is reported last the cursor
                    // returns to 3, so once the timer clears bLastPage the next load-more asks for
                    // page 4 again.
                    searchList.CurrentPage--;

                    Device.StartTimer(TimeSpan.FromMilliseconds(2000), TimerElapsedResetLastPage);
                }

                var pageItems = Helper.SetItemMenuContent(itemData);
                // Items are appended only when CheckIfOnlineHaveUpdates reported an addition; for
                // best sellers, items whose Id is already shown are skipped.
                if (ListViewItems == null) ListViewItems = pageItems;
                else if (bAdded)
                {
                    if (Constants.Global.SearchCategoryName == Resources.BestSeller)
                    {
                        pageItems.ToList().ForEach(x =>
                        {
                            if (ListViewItems?.FirstOrDefault(i => i.Id == x.Id) == null) ListViewItems.Add(x);
                        });
                    }
                    else
                    {
                        pageItems.ToList().ForEach(x => ListViewItems.Add(x));
                    }
                }
                bAllowLoadMore = true;
            }
            // A failed load steps the page counter back, so the next load-more asks for the same page.
            catch (Exception ex) { System.Console.WriteLine("Exception: " + ex); searchList.CurrentPage--; }
            stopWatch.Stop();
        }
        /// <summary>
        /// The timer fires once because this returns false, and bLastPage is cleared on the main
        /// thread.
        /// </summary>
        private bool TimerElapsedResetLastPage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                bLastPage = false;
            });
            return false;
        }

        /// <summary>
        /// The page is advanced before the load and undone when loading is blocked; for example, at
        /// page 2 with bLastPage set, the cursor goes to 3 and back to 2.
        /// </summary>
        private async Task GetNextPage()
        {
            // IsBusy is shared with RefreshData, so a load-more during a refresh, or during
            // construction, is dropped.
            if (IsBusy) return;
            IsBusy = true;
            if (searchList != null)
            {
                searchList.CurrentPage++;
                if (bAllowLoadMore && !bLastPage) await LoadData(searchList);
                else searchList.CurrentPage--;
                
            }
            IsBusy = false;
        }

        /// <summary>
        /// Restarts paging from page 1 with the last-page flag cleared. The list is emptied but
        /// kept, so LoadData refills it only when it reports added items.
        /// </summary>
        private async Task RefreshData()
        {
            if (IsBusy) return;
            IsBusy = true;
            if (searchList != null)
            {
                searchList.CurrentPage = 1;
                bLastPage = false;
                Helper.ClearObservableCollection(ListViewItems);
                await LoadData(searchList);
            }
            IsBusy = false;
        }
        public HomeViewModel homeViewModel { get => _homeViewModel; set => _homeViewModel = value; }


        private HomeViewModel _homeViewModel;

        private bool _isOpened;
        private bool _bCloseFilterPane;

        /// <summary>
        /// Writes take effect only while _bCloseFilterPane is true; otherwise both the stored value
        /// and the change notification are skipped.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return _isOpened;
            }
            set
            {
                if (_bCloseFilterPane)
                {
                    _isOpened = value;
                    OnPropertyChanged("IsOpen");
                }
            }
        }
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        bool isRefreshing;
        /// <summary>
        /// Set by RefreshDataAsync around the delay and reload, and each set raises a change
        /// notification even when the value is unchanged.
        /// </summary>
        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }

            set
            {
                isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }
    }
}
