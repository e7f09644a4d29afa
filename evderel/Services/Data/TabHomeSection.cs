/*
 * Backs the home tab: it loads the category slider, the banner list and the new-product, trend and
 * best-seller strips, and it handles taps on them. Each loader reads a JSON snapshot from the
 * cache first so the page can fill at once. It then asks the catalog service for fresh data,
 * writes that back to the cache for a year, and replaces the bound collection only when a
 * comparison finds a difference. Global.homeViewModel.DisplayProgressPopup is shared state:
 * loaders raise it while nothing is cached, their steps clear it, and MainBox refuses taps while
 * it is set. Global.CategorySharedList, filled by LoadData, is the source for both the slider and
 * the banner.
 */
using Akavache;
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.MagentoModels;
using evderel.Models;
using evderel.Utility;
using evderel.ViewModels;
using Newtonsoft.Json;
using Plugin.Multilingual;
using Polly;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace evderel.Services.Data
{
    /// <summary>
    /// IsConnected, HandleException, ShowFailMsg, IsBusy and the MsgPopup properties used below are
    /// inherited from BaseService, not declared in this class.
    /// </summary>
    public class TabHomeSection : BaseService, ITabHomeSection
    {
        #region Commands.     

        #region GoToCartTopBarCommand.
        /// <summary>
        /// Each read of the property builds a new Command. The lambda calls an async void method,
        /// so the command returns before navigation finishes.
        /// </summary>
        public ICommand GoToCartTopBarCommand { get { return new Command((async s => OnGoToCartTopBarCommand())); } }
        private async void OnGoToCartTopBarCommand()
        {
            await _navigationService.NavigateToAsync<CartViewModel>();
        }
        #endregion

        #region DrawerNavBarSearchCommand.
        public ICommand DrawerNavBarSearchCommand { get { return new Command((async s => OnDrawerNavBarSearchCommand())); } }
        private async void OnDrawerNavBarSearchCommand()
        {
            // IsBusy stays set for the whole push of the search page and is cleared only after the
            // navigation task completes.
            IsBusy = true;

            await _navigationService.NavigateToAsync<SearchViewModel>();

            IsBusy = false;
        }
        #endregion

        #region AddToCartCommand.
        /// <summary>
        /// Only items whose Type_id is "simple" are added to the cart; taps on other item types do
        /// nothing here.
        /// </summary>
        public ICommand AddToCartCommand { get { return new Command<Item>((s => AddToCart(s))); } }
        private async void AddToCart(Item item)
        {
            if (item.Type_id == "simple")
            {
                Global.homeViewModel.DisplayProgressPopup = true;

                // A null response is treated as the cart refusing the item, so the else branch
                // shows the cart-limit message instead of the toast.
                var cartResponse = await _catalogDataService.SaveCartItem(item, OperationType.Add);

                if (cartResponse != null)
                {
                    Global.homeViewModel.DisplayProgressPopup = false;
                    // The badge count comes from the server's items_qty, not from a local
                    // increment, so it matches the remote cart; Global.IsCartUpdated records the
                    // change for code that reads it.
                    GlobalResources.Current.CartCount = cartResponse.items_qty;
                    Global.IsCartUpdated = true;
                    _dialogService.ShowToast(AppResources.Resources.ProductAddedToCart);
                }
                else
                {
                    Global.homeViewModel.DisplayProgressPopup = false;
                    // The icon and text are set before MsgPopupIsOpened, so the popup opens with
                    // its content already in place.
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = AppResources.Resources.CantAddMoreItemsToCart;
                    MsgPopupIsOpened = true;
                }
            }
        }
        #endregion

        #region OnMoreCommand
        /// <summary>
        /// Opens the filter page for a whole home section. The type must be "NewProducts", "Trends"
        /// or "BestSeller"; any other value skips the search and navigates with an empty list.
        /// </summary>
        public async void OnMoreCommand(string type)
        {
            var searchList = new SearchList();

            searchList = new SearchList
            {
                Brand = new List<Item>(),
                Category = new List<Item>(),
                Type = new List<Item>(),
                Age = new List<Item>(),
                Color = new List<Item>()
            };

            try
            {
                Global.homeViewModel.DisplayProgressPopup = true;
                var searchResult = new List<Item>();
                if (type == "NewProducts")
                {
                    // Each branch sets the section kind on the query, resets
                    // Global.SearchCategoryId to 0 and stores the section's localized name in
                    // Global.SearchCategoryName before searching.
                    searchList.CategoryList = CategoryListType.NewProducts;
                    Global.SearchCategoryId = 0;
                    Global.SearchCategoryName = Resources.NewProducts;
                    searchResult = await _catalogDataService.GetAllItems_SearchItems_Async(searchList);
                }
                else if (type == "Trends")
                {
                    searchList.CategoryList = CategoryListType.Trends;
                    Global.SearchCategoryId = 0;
                    Global.SearchCategoryName = Resources.Trends;
                    searchResult = await _catalogDataService.GetAllItems_SearchItems_Async(searchList);
                }
                else if (type == "BestSeller")
                {
                    searchList.CategoryList = CategoryListType.BestSeller;
                    Global.SearchCategoryId = 0;
                    Global.SearchCategoryName = Resources.BestSeller;
                    searchResult = await _catalogDataService.GetAllItems_SearchItems_Async(searchList);
                }

                Global.homeViewModel.DisplayProgressPopup = false;
                await _navigationService.NavigateToAsync<FilterItemsViewModel>(searchResult);
            }
            catch (Exception ex)
            {
                // A failure shows the error text in a dialog and does not navigate; the finally
                // clears the progress popup on both paths.
                Console.WriteLine(ex);
                await _dialogService.ShowDialog(AppResources.Resources.FaildTryAgain + " : " + ex.Message, "", AppResources.Resources.OK);
            }
            finally
            {
                Global.homeViewModel.DisplayProgressPopup = false;
            }
        }
        #endregion

        #region GridItemTappedCommand.
        public ICommand GridItemTappedCommand { get { return new Command<Item>((s => OnGridItemTappedCommand(s))); } }
        /// <summary>
        /// Opens the detail page with the product fetched by Sku, not with the tapped grid item
        /// itself.
        /// </summary>
        private async void OnGridItemTappedCommand(Item item)
        {
            try
            {
                Global.homeViewModel.DisplayProgressPopup = true;

                var itemDetailResponse = await _catalogDataService.Item_GetBySku(item.Sku);
                // Cleared before navigation so the popup is gone when the detail page appears; the
                // finally clears it again if the fetch throws.
                Global.homeViewModel.DisplayProgressPopup = false;

                if (itemDetailResponse != null)
                {
                    await _navigationService.NavigateToAsync<ItemDetailViewModel>(itemDetailResponse);
                }
                else
                {
                    await _dialogService.ShowDialog(AppResources.Resources.FaildTryAgain, "", AppResources.Resources.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                await _dialogService.ShowDialog(AppResources.Resources.FaildTryAgain + " : " + ex.Message, "", AppResources.Resources.OK);
            }
            finally
            {
                Global.homeViewModel.DisplayProgressPopup = false;
            }
        }
        #endregion

        #region OnIsSelectedChanged.
        /// <summary>
        /// Runs from the IsSelected, NormalIcon and SelectedIcon setters, so Icon follows the
        /// current selection and icon pair.
        /// </summary>
        private async void OnIsSelectedChanged()
        {
            Icon = IsSelected ? SelectedIcon : NormalIcon;

            try
            {
                // When the home tab is reselected while a detail page is on top, the flag is
                // cleared first so the next selection does not pop again; then the Home tab is
                // selected and the stack is popped to its root.
                if (IsSelected && Global.IsTabDetailsPage)
                {
                    Global.IsTabDetailsPage = false;
                    Helper.SelectHomeTabByIndex(MainTab.Home);
                    await _navigationService.PopToRootAsync();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. The setters that call this method do not await it, so
                // nothing else would see them.
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region MainBoxCommand.
        public ICommand MainBoxCommand { get { return new Command<Item>((s => MainBox(s))); } }
        /// <summary>
        /// Handles a tap on a banner box. The category data is packed into item.Name as "parent:id"
        /// or "parent:id:flag".
        /// </summary>
        private async void MainBox(Item item)
        {
            // Taps are ignored while offline and while the progress popup is up, which keeps a
            // second tap from starting another load.
            if ((await IsConnected() && Global.homeViewModel.DisplayProgressPopup == false))
            {
                try
                {
                    string _parentName = "";
                    string _id = "";

                    // Example: "Toys:25:1" gives parent "Toys", id 25 and HasChild true;
                    // "Toys:25:0" gives HasChild false; "Toys:25" keeps HasChild true. A name
                    // without a colon shows the "No ID" message and leaves _id empty, so neither
                    // load below runs.
                    if (item.Name?.IndexOf(":") != -1)
                    {
                        _parentName = item.Name?.Split(':')?[0];
                        if (item.Name?.Split(':')?.Length > 1)
                        {
                            _id = item.Name?.Split(':')?[1];
                        }
                        item.HasChild = true;
                        if (item.Name?.Split(':')?.Length == 3)
                            item.HasChild = item.Name?.Split(':')?[2] == "1";

                        // Convert.ToInt32 throws FormatException for a name such as "Toys:" whose
                        // id part is empty; the catch below passes that exception to
                        // HandleException.
                        item.Id = Convert.ToInt32(_id);
                    }
                    else
                        await ShowFailMsg("No ID", false);

                    // This one id switches to the Shop tab instead of opening a category page.
                    if (_id == "173")
                    {
                        Helper.SelectHomeTabByIndex(MainTab.Shop);
                    }
                    else
                    {
                        Global.homeViewModel.DisplayProgressPopup = true;
                        // Categories with children open CategoryViewModel with their child list
                        // and ParentCategoryName set to the text before the colon; leaf categories
                        // open the filter page with their products.
                        if (item.HasChild && _id != "")
                        {
                            var result = await LoadCategoryList(item);
                            // A failed load has already shown its dialog and opens nothing.
                            if (result == null) return;
                            result.ParentCategoryName = _parentName;
                            await _navigationService.NavigateToAsync<CategoryViewModel>(result);
                        }
                        else if (_id != "")
                        {
                            var result = await LoadCategoryItems(item);
                            // The loader's finally cleared the guard; it is set again until the page is open.
                            Global.homeViewModel.DisplayProgressPopup = true;
                            if (result != null) await _navigationService.NavigateToAsync<FilterItemsViewModel>(result);
                        }
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    Console.WriteLine(ex);
                }
                finally
                {
                    Global.homeViewModel.DisplayProgressPopup = false;
                }
            }
        }
        #endregion

        #endregion


        #region Constructor.
        private readonly ICatalogDataService _catalogDataService;
        private readonly IDialogService _dialogService;
        private readonly IConnectionService _connectionService;
        private readonly INavigationService _navigationService;
        private IAuthenticationService _authenticationService;
        bool bLastPage;
        /// <summary>
        /// Generation number of the slider timer, raised each time LoadData starts a new timer.
        /// </summary>
        int rotatorTimer;

        public TabHomeSection(IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService,
                    ICatalogDataService catalogDataService, IAuthenticationService authenticationService, IBlobCache cache = null) : base(cache,
                                    connectionService, navigationService)
        {
            // The instance registers itself globally as soon as it is built, so the latest
            // construction replaces any earlier one in Global.TabHomeSection.
            Global.TabHomeSection = this;

            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _connectionService = connectionService;
            _authenticationService = authenticationService;

            // The height is first sized from the banner count that LoadData saved last time,
            // falling back to ApiConstants.HomeItemsCount when none is stored, so the list has
            // room before fresh data arrives.
            var _HomeItemsCount = ApiConstants.HomeItemsCount;

            // Task.Run moves the async call onto the thread pool, and GetResult blocks the
            // constructor until it returns. A stored value that is not a number makes
            // Convert.ToInt32 throw here.
            string count = Task.Run(() => _catalogDataService.GetAppProperty("total_items_count")).GetAwaiter().GetResult();
            if (count != null)
                _HomeItemsCount = Convert.ToInt32(count);

            // Each banner row takes 185 + 15 + 5 = 205 units, plus a fixed 200; with 4 rows the
            // height is 4 * 205 + 200 = 1020.
            CollectionHeight = (_HomeItemsCount * 185) + (15 * _HomeItemsCount) + (5 * _HomeItemsCount) + 200;
        }
        #endregion

        #region Methods.

        #region LoadNewProducts.
        /// <summary>
        /// Fills NewProductsList in two passes: first the cached JSON, then the server list, which
        /// is cached and swapped in only if it differs from what is shown.
        /// </summary>
        public async Task LoadNewProducts()
        {
            try
            {
                var newLocalDbArrays = await _catalogDataService.GetFromCache(ApiConstants.NewProducts);

                // When Helper.CancelCachingAfterLanguChanged is set or nothing is cached, the list
                // keeps whatever it held before.
                if (!Helper.CancelCachingAfterLanguChanged && newLocalDbArrays != null)
                {
                    NewProductsList = new ObservableCollection<Item>();
                    JsonConvert.DeserializeObject<ObservableCollection<Item>>((string)newLocalDbArrays)?
                               .ForEach(x => NewProductsList.Add(x));
                }

                // The progress popup is shown only when there is nothing to display yet; a
                // non-empty cached list marks the section as found at once.
                if (NewProductsList == null)
                    Global.homeViewModel.DisplayProgressPopup = true;
                else if (NewProductsList.Count > 0)
                    IsNewProductsListFound = true;

                // Stays null if the fetch fails or returns nothing, which the comparison below
                // treats as no change.
                ObservableCollection<Item> _NewProductsList = null;
                try
                {
                    var newProducts = await _catalogDataService.GetNewItems();

                    if (newProducts != null)
                    {
                        // Helper.SetItemMenuContent turns the response into the item collection,
                        // and that collection, minus null fields, is what gets cached.
                        _NewProductsList = Helper.SetItemMenuContent(newProducts);

                        var serverItemsSerialize = JsonConvert.SerializeObject(_NewProductsList, Newtonsoft.Json.Formatting.None,
                             new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

                        // DateTime.Now.AddYears(1) sets the cache entry to expire a year from now;
                        // the next load reads this copy back first.
                        await _catalogDataService.SetIntoCache(ApiConstants.NewProducts, serverItemsSerialize, DateTime.Now.AddYears(1));
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    Console.WriteLine("Exception: " + ex);
                }
                finally
                {
                    Global.homeViewModel.DisplayProgressPopup = false;
                }
                #region compareData.
                try
                {
                    var bIsUpdatesFound = false;

                    // The server list replaces the shown one when any server item is missing from
                    // it, differs in Image or Name, or the two counts differ; the check stops at
                    // the first such item. Example: the page shows 3 items and the server returns
                    // those 3 plus one more, so the count test fails on the first item and the
                    // list is replaced. A null or empty server list leaves the shown list as it
                    // is.
                    var count = _NewProductsList?.Count();

                    _NewProductsList?.ForEach(x =>
                    {
                        if (!bIsUpdatesFound)
                        {
                            var chkItem = NewProductsList?.FirstOrDefault(y => y.Id == x.Id);
                            if (chkItem != null && chkItem.Id == x.Id && chkItem.Image == x.Image && chkItem.Name == x.Name && NewProductsList?.Count == count)
                            {
                                bIsUpdatesFound = false;
                                return;
                            }
                            else
                                bIsUpdatesFound = true;
                        }
                    });

                    if (bIsUpdatesFound)
                    {
                        IsNewProductsListFound = true;
                        // A new collection is assigned rather than the old one being cleared, so
                        // the setter raises PropertyChanged and bindings pick up the whole list.
                        NewProductsList = new ObservableCollection<Item>();
                        _NewProductsList?.ToList()?.ForEach(x => { NewProductsList.Add(x); });
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    Console.WriteLine(ex);
                }
                finally
                {
                    Global.homeViewModel.DisplayProgressPopup = false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                HandleException(ex);
                Console.WriteLine(ex);
            }
        }
        #endregion

        #region LoadDataTrend.
        /// <summary>
        /// Uses the same cache-then-server flow as LoadNewProducts for TrendList, with
        /// GetFeaturedItems and the TrendList cache key.
        /// </summary>
        public async Task LoadDataTrend()
        {
            try
            {
                var trendLocalDbArrays = await _catalogDataService.GetFromCache(ApiConstants.TrendList);

                if (!Helper.CancelCachingAfterLanguChanged && trendLocalDbArrays != null)
                {
                    TrendList = new ObservableCollection<Item>();
                    JsonConvert.DeserializeObject<ObservableCollection<Item>>((string)trendLocalDbArrays)?
                               .ForEach(x => TrendList.Add(x));
                }


                if (TrendList == null)
                    Global.homeViewModel.DisplayProgressPopup = true;
                else if (TrendList.Count > 0)
                    IsTrendListFound = true;

                ObservableCollection<Item> _trendList = null;
                try
                {
                    // A failure here goes to HandleException and leaves _trendList null, so the
                    // strip keeps its cached items.
                    var trendItems = await _catalogDataService.GetFeaturedItems();

                    if (trendItems != null)
                    {
                        _trendList = Helper.SetItemMenuContent(trendItems);

                        var serverItemsSerialize = JsonConvert.SerializeObject(_trendList, Newtonsoft.Json.Formatting.None,
                             new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

                        await _catalogDataService.SetIntoCache(ApiConstants.TrendList, serverItemsSerialize, DateTime.Now.AddYears(1));
                    }

                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    Console.WriteLine("Exception: " + ex);
                }
                finally
                {
                    Global.homeViewModel.DisplayProgressPopup = false;
                }
                #region compareData.
                try
                {
                    var bIsUpdatesFound = false;

                    // The trend list is replaced under the same rule as the new-products list: a
                    // missing, renamed or re-imaged item, or a different count.
                    var count = _trendList?.Count();

                    _trendList?.ForEach(x =>
                    {
                        if (!bIsUpdatesFound)
                        {
                            var chkItem = TrendList?.FirstOrDefault(y => y.Id == x.Id);
                            if (chkItem != null && chkItem.Id == x.Id && chkItem.Image == x.Image && chkItem.Name == x.Name && TrendList?.Count == count)
                            {
                                bIsUpdatesFound = false;
                                return;
                            }
                            else
                                bIsUpdatesFound = true;
                        }
                    });

                    if (bIsUpdatesFound)
                    {
                        IsTrendListFound = true;
                        TrendList = new ObservableCollection<Item>();
                        _trendList?.ToList()?.ForEach(x => { TrendList.Add(x); });
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    Console.WriteLine(ex);
                }
                finally
                {
                    Global.homeViewModel.DisplayProgressPopup = false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                HandleException(ex);
                Console.WriteLine(ex);
            }

        }
        #endregion

        #region LoadDataBestSeller.
        /// <summary>
        /// Uses the same flow again for BestSellerList, fed by GetBestSellerItems and cached under
        /// ApiConstants.BestSellerList.
        /// </summary>
        public async Task LoadDataBestSeller()
        {
            try
            {
                var bestSellerLocalDbArrays = await _catalogDataService.GetFromCache(ApiConstants.BestSellerList);

                if (!Helper.CancelCachingAfterLanguChanged && bestSellerLocalDbArrays != null)
                {
                    BestSellerList = new ObservableCollection<Item>();
                    JsonConvert.DeserializeObject<ObservableCollection<Item>>((string)bestSellerLocalDbArrays)?
                               .ForEach(x => BestSellerList.Add(x));
                }

                if (BestSellerList == null)
                    Global.homeViewModel.DisplayProgressPopup = true;
                else if (BestSellerList.Count > 0)
                    IsBestSellerListFound = true;

                ObservableCollection<Item> _bestSellerList = null;
                try
                {
                    var bestSellerItems = await _catalogDataService.GetBestSellerItems();
                    if (bestSellerItems != null)
                    {
                        _bestSellerList = Helper.SetItemMenuContent(bestSellerItems);

                        var serverItemsSerialize = JsonConvert.SerializeObject(_bestSellerList, Newtonsoft.Json.Formatting.None,
                             new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

                        await _catalogDataService.SetIntoCache(ApiConstants.BestSellerList, serverItemsSerialize, DateTime.Now.AddYears(1));
                    }

                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    Console.WriteLine("Exception: " + ex);
                }
                finally
                {
                    Global.homeViewModel.DisplayProgressPopup = false;
                }
                #region compareData.
                try
                {
                    var bIsUpdatesFound = false;

                    // An empty or null server response counts as no change, so a failed or empty
                    // fetch does not clear the best-seller strip.
                    var count = _bestSellerList?.Count();

                    _bestSellerList?.ForEach(x =>
                    {
                        if (!bIsUpdatesFound)
                        {
                            var chkItem = BestSellerList?.FirstOrDefault(y => y.Id == x.Id);
                            if (chkItem != null && chkItem.Id == x.Id && chkItem.Image == x.Image && chkItem.Name == x.Name && BestSellerList?.Count == count)
                            {
                                bIsUpdatesFound = false;
                                return;
                            }
                            else
                                bIsUpdatesFound = true;
                        }
                    });

                    if (bIsUpdatesFound)
                    {
                        IsBestSellerListFound = true;
                        BestSellerList = new ObservableCollection<Item>();
                        _bestSellerList?.ToList()?.ForEach(x => { BestSellerList.Add(x); });
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    Console.WriteLine(ex);
                }
                finally
                {
                    Global.homeViewModel.DisplayProgressPopup = false;
                }
                #endregion
            }
            catch (Exception ex)
            {
                HandleException(ex);
                Console.WriteLine(ex);
            }

        }
        #endregion

        #region LoadData.
        /// <summary>
        /// Builds the slider and the banner from Global.CategorySharedList, refreshes that list
        /// from the server, restarts the slider timer and stores the banner count for the next
        /// constructor. When offline, it only sets IsConnectionFound to false on the home view
        /// model.
        /// </summary>
        public async Task LoadData()
        {
            if ((await IsConnected()))
            {
                try
                {
                    var localDbArrays = await _catalogDataService.GetFromCache(ApiConstants.CategorySharedList);

                    if (!Helper.CancelCachingAfterLanguChanged && localDbArrays != null)
                    {
                        // The cached snapshot becomes the global category list, which the rest of
                        // this method reads.
                        Global.CategorySharedList = JsonConvert.DeserializeObject<List<CategorySharedList>>((string)localDbArrays);
                    }


                    // When no category list exists yet, the popup stays up until the server
                    // request below finishes.
                    if (Global.CategorySharedList != null)
                    {
                        // Slider entries are the categories whose ParentId is the HomeImageSlider
                        // parent; banner entries are those under HomeBannerList.
                        ImageCollection = new ObservableCollection<RotatorModel>();

                        //Category Images Slider.
                        Global.CategorySharedList.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.HomeImageSlider)).ForEach(x =>
                        {
                            ImageCollection.Add(new RotatorModel { Image = x.Image, Id = x.Id, Name = x.Name });
                        });

                        ListViewItems = new ObservableCollection<Item>();

                        Global.CategorySharedList.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.HomeBannerList)).ForEach(x =>
                        {
                            // NameModified keeps only the text before the first colon, so
                            // "Toys:25:1" shows as "Toys", while Name keeps the packed data that
                            // MainBox parses.
                            ListViewItems.Add(new Item { Image = x.Image, Id = x.Id, Name = x.Name, NameModified = x.Name?.IndexOf(":") != -1 ? x.Name?.Split(':')?[0] : x.Name });
                        });
                    }
                    else
                        Global.homeViewModel.DisplayProgressPopup = true;

                    try
                    {
                        // One request fetches the children of all these parents at once, and the
                        // combined result becomes the new category list.
                        List<int> categoryLists = new List<int>()
                        {
                            Convert.ToInt32(CategoryListEnum.HomeImageSlider),
                            Convert.ToInt32(CategoryListEnum.HomeBannerList),
                            Convert.ToInt32(CategoryListEnum.ShopByBrand),
                            Convert.ToInt32(CategoryListEnum.HomeImageSlider),
                            Convert.ToInt32(CategoryListEnum.AppVersion), 334
                        };

                        var result = await _catalogDataService.GetChildCategoriesByParentId(categoryLists);
                        if (result != null)
                        {
                            // Entries are sorted by position so the slider and the banner follow
                            // the server's order.
                            var sortedCategories = result.items?.OrderBy(s => s.position);
                            List<CategorySharedList> _categorySharedList = null;

                            _categorySharedList = new List<CategorySharedList>();
                            sortedCategories?.ForEach(x =>
                            {
                                // SingleOrDefault throws if a category carries more than one
                                // "image" attribute, and that exception lands in the catch below;
                                // a missing or empty image uses Helper.BlankImage.
                                var imageUrl = x.custom_attributes?.SingleOrDefault(c => c.attribute_code == "image");
                                // HasChild is true when the children string is non-empty, and
                                // NameModified keeps the text before the first colon, as for the
                                // cached banner.
                                _categorySharedList.Add(new CategorySharedList
                                {
                                    Id = x.id,
                                    Image = String.IsNullOrEmpty(imageUrl?.value) ? Helper.BlankImage : "http://www.store.example/pub/media/catalog/category/" + imageUrl?.value,
                                    Name = x.name,
                                    NameModified = x.name?.IndexOf(":") != -1 ? x.name?.Split(':')?[0] : x.name,
                                    ParentId = x.parent_id,
                                    Position = x.position,
                                    HasChild = !String.IsNullOrEmpty(x.children)
                                });
                            });

                            if (_categorySharedList != null)
                            {
                                var categorySharedListserverItemsSerialize = JsonConvert.SerializeObject(_categorySharedList, Newtonsoft.Json.Formatting.None,
                                     new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

                                await _catalogDataService.SetIntoCache(ApiConstants.CategorySharedList, categorySharedListserverItemsSerialize, DateTime.Now.AddYears(1));
                            }

                            // If the request returns null, Global.CategorySharedList keeps the
                            // cached snapshot, and the comparisons below check it against the
                            // collections that were built from it.
                            Global.CategorySharedList = _categorySharedList;
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                        Console.WriteLine(ex);
                    }
                    finally
                    {
                        Global.homeViewModel.DisplayProgressPopup = false;
                    }

                    #region ImageCollection compareData.
                    try
                    {
                        var bIsUpdatesFound = false;

                        // The slider is rebuilt under the same rule as the product strips: an
                        // image that is new, changed or renamed, or a different count.
                        var count = Global.CategorySharedList?.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.HomeImageSlider))?.Count();

                        Global.CategorySharedList?.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.HomeImageSlider))?.ForEach(x =>
                        {
                            if (!bIsUpdatesFound)
                            {
                                var chkItem = ImageCollection?.FirstOrDefault(y => y.Id == x.Id);
                                if (chkItem != null && chkItem.Id == x.Id && chkItem.Image == x.Image && chkItem.Name == x.Name && ImageCollection?.Count == count)
                                {
                                    bIsUpdatesFound = false;
                                    return;
                                }
                                else
                                    bIsUpdatesFound = true;
                            }
                        });

                        if (bIsUpdatesFound)
                        {
                            ImageCollection = new ObservableCollection<RotatorModel>();
                            Global.CategorySharedList?.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.HomeImageSlider))?.ForEach(x =>
                            {
                                ImageCollection.Add(new RotatorModel { Image = x.Image, Id = x.Id, Name = x.Name });
                            });

                        }

                        // The timer keeps running while it is the last one this tab started and the
                        // tab belongs to the current home page, so a repeated LoadData or a new home
                        // page leaves one timer. It moves the slider every 5 seconds and wraps
                        // around: with 3 images, index 2 goes to (2 + 1) % 3 = 0. The count check
                        // avoids a modulo by zero while the collection is empty.
                        var timer = ++rotatorTimer;
                        Device.StartTimer(TimeSpan.FromSeconds(5), () =>
                        {
                            if (ImageCollection != null)
                                if (ImageCollection?.Count != 0)
                                    RotatorSelectedIndex = (RotatorSelectedIndex + 1) % ImageCollection.Count;
                            return timer == rotatorTimer && Global.homeViewModel?.tabHomeSection == this;
                        });
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                        Console.WriteLine(ex);
                    }
                    finally
                    {
                        Global.homeViewModel.DisplayProgressPopup = false;
                    }
                    #endregion

                    #region compareData.
                    try
                    {
                        var bIsUpdatesFound = false;

                        // The banner comparison runs after the server refresh, so a changed banner
                        // set rebuilds ListViewItems with the NameModified computed during the
                        // refresh.
                        var count = Global.CategorySharedList?.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.HomeBannerList))?.Count();

                        Global.CategorySharedList?.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.HomeBannerList))?.ForEach(x =>
                        {
                            if (!bIsUpdatesFound)
                            {
                                var chkItem = ListViewItems?.FirstOrDefault(y => y.Id == x.Id);
                                if (chkItem != null && chkItem.Id == x.Id && chkItem.Image == x.Image && chkItem.Name == x.Name && ListViewItems?.Count == count)
                                {
                                    bIsUpdatesFound = false;
                                    return;
                                }
                                else
                                    bIsUpdatesFound = true;
                            }
                        });

                        if (bIsUpdatesFound)
                        {
                            ListViewItems = new ObservableCollection<Item>();
                            Global.CategorySharedList?.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.HomeBannerList))?.ForEach(x =>
                            {
                                ListViewItems.Add(new Item { Image = x.Image, Id = x.Id, Name = x.Name, NameModified = x.NameModified });
                            });
                        }

                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                        Console.WriteLine(ex);
                    }
                    finally
                    {
                        Global.homeViewModel.DisplayProgressPopup = false;
                    }
                    #endregion

                    if (ListViewItems != null)
                    {
                        // The height is recomputed from the shown banner count (205 per row plus
                        // 200), and the count is saved for the constructor to read on the next
                        // start.
                        CollectionHeight = (ListViewItems.Count * 185) + (15 * ListViewItems.Count) + (5 * ListViewItems.Count) + 200;
                        await _catalogDataService.SetAppProperty("total_items_count", ListViewItems.Count.ToString());
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged here. The steps above have their own catch
                    // blocks, so this one covers the cache read, the initial build and the final
                    // save.
                    Console.WriteLine(ex.Message);
                }
            }
            else
            {
                Global.homeViewModel.IsConnectionFound = false;
            }
        }
        #endregion

        #region LoadCategoryItems.
        /// <summary>
        /// Returns the products of a leaf category. They come from the cache key "CategoryItems_"
        /// plus the id when the cache is allowed; otherwise a category search runs and its result
        /// is cached for a year. The Global search fields are set first, so they are set even when
        /// the cache answers.
        /// </summary>
        private async Task<List<Item>> LoadCategoryItems(Item _item)
        {
            try
            {
                Global.SearchCategoryId = _item.Id;
                // Keeps the part before the first colon, so "Toys:25:0" is stored as "Toys".
                Global.SearchCategoryName = _item.Name.Split(':')?[0];

                object localDbArrays = await _catalogDataService.GetFromCache("CategoryItems_" + _item.Id);

                if (!Helper.CancelCachingAfterLanguChanged && localDbArrays != null)
                {
                    return JsonConvert.DeserializeObject<List<Item>>(localDbArrays as string);
                }


                SearchList searchList = new SearchList
                {
                    Brand = new List<Item>(),
                    Category = new List<Item>(),
                    Type = new List<Item>(),
                    Age = new List<Item>(),
                    Color = new List<Item>()
                };

                // The query holds one category filter with this id, and the full packed name goes
                // into its Brand field.
                searchList.Category.Add(new Item { Id = _item.Id, Brand = _item.Name });
                searchList.CategoryList = CategoryListType.Search;

                Global.homeViewModel.DisplayProgressPopup = true;
                var searchResult = await _catalogDataService.GetAllItems_SearchItems_Async(searchList);

                if (searchResult != null)
                {
                    var categoryItemsserverItemsSerialize = JsonConvert.SerializeObject(searchResult, Newtonsoft.Json.Formatting.None,
                           new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

                    await _catalogDataService.SetIntoCache("CategoryItems_" + _item.Id, categoryItemsserverItemsSerialize, DateTime.Now.AddYears(1));
                    return searchResult;
                }
                else
                {
                    // A null search shows a retry dialog and then falls through to return null.
                    await _dialogService.ShowDialog(AppResources.Resources.FaildTryAgain, "", AppResources.Resources.OK);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                await _dialogService.ShowDialog(ex.Message, "", AppResources.Resources.OK);
            }
            finally
            {
                Global.homeViewModel.DisplayProgressPopup = false;
            }

            return null;

        }
        #endregion

        #region LoadCategoryList
        /// <summary>
        /// Returns a parent category's children, cached under "CategoryParent_" plus the id. ItemId
        /// is stamped with the tapped id on both the cached and the fresh result.
        /// </summary>
        private async Task<CategoryListResponse> LoadCategoryList(Item _item)
        {
            try
            {
                object localDbArrays = await _catalogDataService.GetFromCache("CategoryParent_" + _item.Id);

                if (!Helper.CancelCachingAfterLanguChanged && localDbArrays != null)
                {
                    var storedList = JsonConvert.DeserializeObject<CategoryListResponse>(localDbArrays as string);
                    storedList.ItemId = _item.Id;
                    return storedList;
                }

                // IsBusy is cleared by the finally below; the progress popup raised here is
                // cleared by MainBox's finally.
                IsBusy = true;
                Global.homeViewModel.DisplayProgressPopup = true;
                List<int> ids = new List<int> { _item.Id };
                var responseObj = await _catalogDataService.GetChildCategoriesByParentId(ids);

                if (responseObj != null)
                {
                    responseObj.ItemId = _item.Id;
                    var categoryListserverItemsSerialize = JsonConvert.SerializeObject(responseObj, Newtonsoft.Json.Formatting.None,
                           new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

                    await _catalogDataService.SetIntoCache("CategoryParent_" + _item.Id, categoryListserverItemsSerialize, DateTime.Now.AddYears(1));
                    return responseObj;
                }
                else
                {
                    await _dialogService.ShowDialog(AppResources.Resources.FaildTryAgain, "", AppResources.Resources.OK);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                await _dialogService.ShowDialog(ex.Message, "", AppResources.Resources.OK);
            }
            finally
            {
                IsBusy = false;
            }
            return null;
        }
        #endregion

        #endregion


        #region Properties.

        #region homeViewModel.
        /// <summary>
        /// Stored without a change notification, unlike the collection properties below.
        /// </summary>
        private HomeViewModel _homeViewModel;
        public HomeViewModel homeViewModel
        {
            get { return _homeViewModel; }
            set
            {
                _homeViewModel = value;
            }
        }
        #endregion

        #region ImageCollection.
        /// <summary>
        /// Bound to the slider; the timer started in LoadData moves RotatorSelectedIndex through
        /// it.
        /// </summary>
        ObservableCollection<RotatorModel> imageCollection;
        public ObservableCollection<RotatorModel> ImageCollection
        {
            get { return imageCollection; }
            set
            {
                imageCollection = value;
                OnPropertyChanged("ImageCollection");
            }
        }
        #endregion

        #region NewProductsList.
        /// <summary>
        /// LoadNewProducts replaces this collection as a whole; the setter notifies on every
        /// assignment, even of the same collection.
        /// </summary>
        private ObservableCollection<Item> _NewProductsList;
        public ObservableCollection<Item> NewProductsList
        {
            get { return _NewProductsList; }
            set
            {
                _NewProductsList = value;
                OnPropertyChanged("NewProductsList");
            }
        }
        #endregion

        #region IsTrendListFound.
        /// <summary>
        /// Set to true once the trend strip has cached or fresh items; nothing in this class sets
        /// it back to false.
        /// </summary>
        private bool _IsTrendListFound = false;
        public bool IsTrendListFound
        {
            get
            {
                return _IsTrendListFound;
            }
            set
            {
                _IsTrendListFound = value;
                OnPropertyChanged("IsTrendListFound");
            }
        }
        #endregion

        #region IsBestSellerListFound.
        /// <summary>
        /// Works as the same one-way flag for the best-seller strip.
        /// </summary>
        private bool _IsBestSellerListFound = false;
        public bool IsBestSellerListFound
        {
            get
            {
                return _IsBestSellerListFound;
            }
            set
            {
                _IsBestSellerListFound = value;
                OnPropertyChanged("IsBestSellerListFound");
            }
        }
        #endregion

        #region TrendList.
        private ObservableCollection<Item> _trendList;
        public ObservableCollection<Item> TrendList
        {
            get { return _trendList; }
            set
            {
                _trendList = value;
                OnPropertyChanged("TrendList");
            }
        }
        #endregion

        #region BestSellerList.
        private ObservableCollection<Item> _bestSellerList;
        public ObservableCollection<Item> BestSellerList
        {
            get { return _bestSellerList; }
            set
            {
                _bestSellerList = value;
                OnPropertyChanged("BestSellerList");
            }
        }
        #endregion

        #region Name
        /// <summary>
        /// Notifies only when the value actually changes.
        /// </summary>
        string name;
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
        #endregion

        #region NormalIcon
        /// <summary>
        /// Changing either icon re-runs OnIsSelectedChanged, which recomputes Icon; no notification
        /// is raised for NormalIcon itself.
        /// </summary>
        string normalIcon;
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
        #endregion

        #region SelectedIcon
        /// <summary>
        /// Works like NormalIcon, but for the icon shown in the selected state.
        /// </summary>
        string selectedIcon;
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
        #endregion

        #region  Icon
        string icon;
        /// <summary>
        /// OnIsSelectedChanged computes this value from IsSelected and the two icon properties.
        /// </summary>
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
        #endregion

        #region IsSelected
        bool isSelected;
        /// <summary>
        /// A real change notifies first, then runs OnIsSelectedChanged for the icon swap and the
        /// pop to the root page.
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
        #endregion

        #region RotatorSelectedIndex
        int rotatorSelectedIndex;
        /// <summary>
        /// The LoadData timer advances this every 5 seconds, wrapping to 0 after the last image.
        /// </summary>
        public int RotatorSelectedIndex 
        {
            get { return rotatorSelectedIndex; }
            set
            {
                rotatorSelectedIndex = value;
                OnPropertyChanged("RotatorSelectedIndex");
            }
        }
        #endregion

        #region _collectionHeight
        int _collectionHeight;

        /// <summary>
        /// Set by the constructor from the stored count and by LoadData from the shown banner
        /// count.
        /// </summary>
        public int CollectionHeight
        {
            get
            {
                return _collectionHeight;
            }
            set
            {
                _collectionHeight = value;
                OnPropertyChanged("CollectionHeight");
            }
        }
        #endregion

        #region IsNewProductsListFound.
        private bool _IsNewProductsListFound = false;
        /// <summary>
        /// Set to true when the new-products strip has items to show; like the other Found flags,
        /// this class does not reset it.
        /// </summary>
        public bool IsNewProductsListFound
        {
            get
            {
                return _IsNewProductsListFound;
            }
            set
            {
                _IsNewProductsListFound = value;
                OnPropertyChanged("IsNewProductsListFound");
            }
        }
        #endregion

        #endregion




    }
}
