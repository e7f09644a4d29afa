/*
 * Shows one level of a catalogue category tree and moves the user deeper into it. A category
 * response passed in on navigation is shown at once, and then a fresh copy for the same parent is
 * fetched on the main thread and swapped in if it differs. Tapping a category that has children
 * loads its sub-list, from cache or server, and opens another instance of this view model with it.
 * Tapping a leaf category loads its items and opens FilterItemsViewModel. Both lists are cached as
 * JSON for a year under keys built from the category id. DisplayProgressPopup stops a second tap
 * from starting a second load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Polly;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Extensions;
using evderel.Models;
using evderel.MagentoModels;
using evderel.Services;
using evderel.Utility;
using evderel.ViewModels.Base;
using System.Windows.Input;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using System.Threading;
using ImageSource = Xamarin.Forms.ImageSource;


namespace evderel.ViewModels
{
    public class CategoryViewModel : ViewModelBase
    {   
        private IDialogService _dialogService;
        readonly ICatalogDataService _catalogDataService;
        IAuthenticationService _authenticationService;
        /// <summary>
        /// Stores the injected tab and drawer sections and sets each tab's label and normal and
        /// selected icon names, so the bottom bar on this page is configured before it is shown.
        /// </summary>
        public CategoryViewModel(IConnectionService connectionService, INavigationService navigationService, IAuthenticationService authenticationService, ICatalogDataService catalogDataService, IDialogService dialogService, ITabHomeSection _tabHomeSection, ITabShopSection _tabShopSection, ITabLoginSection _tabLoginSection, ITabPromotionSection _tabPromotionSection, ITabOtherSection _tabOtherSection, IDrawerMenuViewSection _drawerMenuViewSection) : base(connectionService, navigationService, dialogService)
        {
            drawerMenuViewSection = _drawerMenuViewSection;

            Global.IsTabDetailsPage = true;

            tabHomeSection = _tabHomeSection;
            tabHomeSection.Name = AppResources.Resources.TabTextHome;
            tabHomeSection.NormalIcon = "tab_feature";
            tabHomeSection.SelectedIcon = "tab_feature_selected";

            tabPromotionSection = _tabPromotionSection;
            tabPromotionSection.Name = AppResources.Resources.TabTextPromotion;
            tabPromotionSection.NormalIcon = "tab_offer";
            tabPromotionSection.SelectedIcon = "tab_offer_selected";

            tabShopSection = _tabShopSection;
            tabShopSection.Name = AppResources.Resources.TabTextShop;
            tabShopSection.NormalIcon = "tab_shop";
            tabShopSection.SelectedIcon = "tab_shop_selected";

            tabLoginSection = _tabLoginSection;
            // The login tab label is picked once, from the login state at construction, and is not
            // updated later by this class.
            tabLoginSection.Name = GlobalResources.Current.IsUserLoggedIn ? AppResources.Resources.TabMyAccount : AppResources.Resources.tabLogIn;
            tabLoginSection.NormalIcon = "tab_logIn";
            tabLoginSection.SelectedIcon = "tab_logIn_selected";

            tabOtherSection = _tabOtherSection;
            tabOtherSection.Name = AppResources.Resources.TabTextOther;
            tabOtherSection.NormalIcon = "tab_more";
            tabOtherSection.SelectedIcon = "tab_more_selected";
            
            // The page starts busy. IsBusy is cleared in the finally block of LoadData, which runs
            // even when the incoming data is null or the load throws.
            IsBusy = true;            
            _authenticationService = authenticationService;
            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Each read of the property builds a new Command, so bindings that read it more than once
        /// get different instances.
        /// </summary>
        public ICommand GoToCartTopBarCommand
        {
            get
            {
                return new Command(OnGoToCartTopBarCommand);
            }
        }
        async void OnGoToCartTopBarCommand()
        {
            await _navigationService.NavigateToAsync<CartViewModel>();
        }

        public ICommand CollectionItemSelectedCommand
        {
            get
            {
                return new Command<Item>(CollectionItemSelected);
            }
        }
        /// <summary>
        /// Gets the next page's data first and navigates only after that. A category with children
        /// gets a CategoryListResponse and a new CategoryViewModel. A leaf gets an item list and
        /// FilterItemsViewModel. Both loaders return null after they have shown their own error
        /// dialog, so a null result just ends the tap.
        /// </summary>
        async void CollectionItemSelected(Item item)
        {
            if (!await IsConnected())
                return;

            // A tap that arrives while an earlier load is still running is dropped. The flag is
            // set just below and cleared in finally.
            if (DisplayProgressPopup)
                return;

            try
            {
                DisplayProgressPopup = true;

                // HasChild was computed in LoadData from a non-empty children string on the
                // category record.
                if (item.HasChild)
                {
                    var list = await LoadCategoryList(item);
                    // A failed load has already shown its dialog and opens nothing.
                    if (list == null) return;
                    // Becomes the Title of the next page when its LoadData runs.
                    list.ParentCategoryName = item.Name;
                    await _navigationService.NavigateToAsync<CategoryViewModel>(list);
                }
                else
                {
                    var list = await LoadCategoryItems(item);
                    if (list != null) await _navigationService.NavigateToAsync<FilterItemsViewModel>(list);
                }
            }
            catch (Exception exp)
            {
                // Errors not already handled inside the loaders, such as navigation failures, go
                // to the base class handler and to the console.
                HandleException(exp);
                Console.WriteLine(exp);
            }
            finally
            {
                DisplayProgressPopup = false;
            }
        }

        public ICommand MainBoxCommand
        {
            get
            {

                return new Command<Item>(MainBox);
            }
        }
        /// <summary>
        /// Does the same job as CollectionItemSelected. It differs in three ways: it shows its own
        /// dialog when offline, it logs load and navigation errors inside each branch, and it does
        /// not set ParentCategoryName on the sub-list.
        /// </summary>
        async void MainBox(Item _item)
        {
            try
            {
                // Reads IsConnected directly, so the offline dialog here comes from this method.
                if (!_connectionService.IsConnected)
                {
                    await _dialogService.ShowDialog(Resources.CheckInternetConnection, "Error", Resources.OK);
                    return;
                }

                if (DisplayProgressPopup)
                    return;

                // The flag is set inside the outer try, so the finally block clears it on every
                // path after the two early returns.
                DisplayProgressPopup = true;

                if (_item.HasChild)
                {
                    try
                    {
                        var list = await LoadCategoryList(_item);
                        if (list != null) await _navigationService.NavigateToAsync<CategoryViewModel>(list);
                    }
                    catch(Exception exp)
                    {
                        Console.WriteLine(exp);
                    }
                }
                else
                {
                    try
                    {
                        var list = await LoadCategoryItems(_item);
                        if (list != null) await _navigationService.NavigateToAsync<FilterItemsViewModel>(list);
                    }
                    catch (Exception exp)
                    {
                        Console.WriteLine(exp);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only errors thrown outside the inner try blocks reach here, since those blocks
                // catch their own exceptions.
                await _dialogService.ShowDialog(ex.Message, "", Resources.OK);
            }
            finally
            {
                DisplayProgressPopup = false;
            }
        }

        /// <summary>
        /// LoadCategoryList sets this to false before a server fetch, and TimerElapsedResetLastPage
        /// sets it to false on the main thread.
        /// </summary>
        bool bLastPage = false;
        Item itemMenuTimerElapsed;
        bool bAllowLoadMore = true;
        SearchList searchList = new SearchList();


        private bool isSelected;
        public ITabShopSection tabShopSection
        {
            get;
            private set;
        }
        public ITabLoginSection tabLoginSection
        {
            get;
            private set;
        }
        public ITabOtherSection tabOtherSection
        {
            get;
            private set;
        }
        public IDrawerMenuViewSection drawerMenuViewSection
        {
            get;
            private set;
        }

        public ITabHomeSection tabHomeSection
        {
            get;
            private set;
        }
        public ITabPromotionSection tabPromotionSection
        {
            get;
            private set;
        }
        /// <summary>
        /// Notifies only when the value really changes, so setting the same value twice raises one
        /// event.
        /// </summary>
        public bool IsSelected
        {
            set
            {
                if (isSelected == value)
                    return;

                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
            get
            {
                return isSelected;
            }
        }
        private HomeViewModel _homeViewModel;
        public HomeViewModel homeViewModel
        {
            get
            {
                return _homeViewModel;
            }
            set
            {
                _homeViewModel = value;
            }
        }
        bool _isOpened = false;
        /// <summary>
        /// A write is stored and announced only while _bCloseFilterPane is true. Otherwise it is
        /// dropped and the getter keeps returning the old value.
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
        bool _bCloseFilterPane = false;
        /// <summary>
        /// The navigation parameter is used only if it is a CategoryListResponse. Any other object,
        /// or null, leaves the list empty.
        /// </summary>
        public override async Task InitializeAsync(object data)
        {
            var categoryListResponse = data as CategoryListResponse;

            if (categoryListResponse != null)
            {
                await LoadData(categoryListResponse);
            }
        }

        /// <summary>
        /// Runs in two phases. First it fills ListViewItems straight from the given response, which
        /// may be a cached copy. Then it queues a server refresh keyed by the response's ItemId.
        /// </summary>
        private async Task LoadData(CategoryListResponse categoryListResponse)
        {
            try
            {
                try
                {
                    if (categoryListResponse != null)
                    {
                        Title = categoryListResponse.ParentCategoryName;
                        ListViewItems = new ObservableCollection<Item>();
                        // Items are shown in ascending position order. For example, positions 3, 1
                        // and 2 are added as 1, 2, 3. Entries with id 1 are skipped.
                        categoryListResponse?.items?.OrderBy(s => s.position).ForEach(x =>
                        {
                            if (x.id != 1)
                            {
                                // SingleOrDefault throws if a category has two image attributes.
                                // The inner catch would then log the error and stop filling the
                                // list at that entry.
                                var obj_img = x.custom_attributes.SingleOrDefault(c => c.attribute_code == "image");
                                ListViewItems.Add(new Item
                                {
                                    Id = x.id,
                                    Image = string.IsNullOrEmpty(obj_img?.value) ? Helper.BlankImage : "http://www.shop.example/pub/media/catalog/category/" + obj_img?.value,
                                    Name = x.name,
                                    HasChild = !string.IsNullOrEmpty(x.children)
                                });
                            }
                        });
                    }

                    // The work item only posts back to the main thread. LoadData therefore
                    // returns, and clears the busy flags, before the refresh runs, and the refresh
                    // then changes ListViewItems on the UI thread.
                    ThreadPool.QueueUserWorkItem(async o =>
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (categoryListResponse != null)
                                await LoadCategoryListByParentId(categoryListResponse.ItemId);
                        });
                    });
                }
                catch(Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            finally
            {
                // Both flags are cleared even when the incoming response was null or filling the
                // list threw.
                IsBusy = false;
                DisplayProgressPopup = false;
            }
        }

        /// <summary>
        /// Fetches the children of parentId again, writes them to the same cache key
        /// LoadCategoryList reads, and rebuilds the shown list only if the comparison below finds a
        /// change.
        /// </summary>
        async Task LoadCategoryListByParentId(int parentId)
        {
            try
            {
                var list = new List<int>() { parentId };
                var _categoryListResponse = await _catalogDataService.GetParentChildCategoryList_Async(list);
                if (_categoryListResponse != null)
                {
                    // ItemId is set before serializing, as LoadCategoryList does, so a visit served
                    // from this cached copy refreshes the same parent.
                    _categoryListResponse.ItemId = parentId;
                    var serializedCategoryListResponse = JsonConvert.SerializeObject(_categoryListResponse, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                    await _catalogDataService.SetIntoCache($"CategoryParent_{parentId}", serializedCategoryListResponse, DateTime.Now.AddYears(1));

                    // Walks the fresh items in position order. An item counts as changed when no
                    // shown item has its id, or when its image URL, name or has-children flag
                    // differs.
                    bool bIsUpdatesFound = false;
                    _categoryListResponse?.items?.OrderBy(s => s.position).ForEach(x =>
                    {
                        if (x.id != 1)
                        {
                            // Once a change has been found, later items are not checked and the
                            // flag stays true.
                            if (!bIsUpdatesFound)
                            {
                                var obj_img = x.custom_attributes.SingleOrDefault(c => c.attribute_code == "image");
                                var strImage = "http://www.shop.example/pub/media/catalog/category/" + obj_img?.value;

                                var storedItem = ListViewItems.FirstOrDefault(y => y.Id == x.id);
                                if (storedItem != null && storedItem.Id == x.id && storedItem.Image == strImage && storedItem.Name == x.name && storedItem.HasChild == !string.IsNullOrEmpty(x.children))
                                {
                                    bIsUpdatesFound = false;
                                }
                                else
                                    bIsUpdatesFound = true;
                            }
                        }
                    });
                    if (bIsUpdatesFound)
                    {
                        // The existing collection is emptied and refilled in place. A new one is
                        // created only if it was null.
                        ListViewItems = ListViewItems ?? new ObservableCollection<Item>();
                        ListViewItems.ClearObservableCollection();
                        _categoryListResponse?.items?.OrderBy(s => s.position).ForEach(x =>
                        {
                            if (x.id != 1)
                            {
                                var obj_img = x.custom_attributes.SingleOrDefault(c => c.attribute_code == "image");
                                ListViewItems.Add(new Item
                                {
                                    Id = x.id,
                                    Image = string.IsNullOrEmpty(obj_img?.value) ? Helper.BlankImage : "http://www.shop.example/pub/media/catalog/category/" + obj_img?.value,
                                    Name = x.name,
                                    HasChild = !string.IsNullOrEmpty(x.children)
                                });
                            }
                        });

                    }
                }
                else
                {
                    // On a null server response the list already on screen is kept, and the user
                    // is asked to try again.
                    await _dialogService.ShowDialog(Resources.FaildTryAgain, "", Resources.OK);
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp);
                // Refresh errors are shown to the user, even though this runs after the page has
                // already been filled.
                await _dialogService.ShowDialog(exp.Message, "", Resources.OK);
            }
        }

        /// <summary>
        /// Returns the children of a category. The cached copy is used unless
        /// Helper.CancelCachingAfterLanguChanged is set. On a cache miss the server is called, the
        /// result is stored for a year and then returned. Returns null after showing a dialog when
        /// the server gives nothing or a step throws.
        /// </summary>
        async Task<CategoryListResponse> LoadCategoryList(Item _item)
        {
            try
            {
                var cachedResult = await _catalogDataService.GetFromCache("CategoryParent_" + _item.Id.ToString());
                // When the language flag is set, the cache is bypassed, but the fresh result below
                // is still written back under the same key.
                if (Helper.CancelCachingAfterLanguChanged == false && cachedResult != null)
                {
                    return JsonConvert.DeserializeObject<CategoryListResponse>((string)cachedResult);
                }
                else
                {
                    IsBusy = true;
                    bLastPage = false;
                    // The progress popup shown here is the one on the shared home view model, not
                    // the one on this page.
                    Global.homeViewModel.DisplayProgressPopup = true;

                    var list = new List<int>() { _item.Id };
                    CategoryListResponse _categoryListResponse = await _catalogDataService.GetParentChildCategoryList_Async(list);
                    if (_categoryListResponse != null)
                    {
                        // ItemId records the parent id, so the next page's LoadData knows which
                        // category to refresh.
                        _categoryListResponse.ItemId = _item.Id;
                        var serializedCategoryListResponse = JsonConvert.SerializeObject(_categoryListResponse, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                        await _catalogDataService.SetIntoCache($"CategoryParent_{_item.Id}", serializedCategoryListResponse, DateTime.Now.AddYears(1));
                        return _categoryListResponse;
                    }
                    else
                    {
                        await _dialogService.ShowDialog(Resources.FaildTryAgain, "", Resources.OK);
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp);
                await _dialogService.ShowDialog(exp.Message, "", Resources.OK);
            }
            finally
            {
                // Runs on cache hits as well, so the home popup and IsBusy are cleared whichever
                // path was taken.
                IsBusy = false;
                Global.homeViewModel.DisplayProgressPopup = false;
            }
            // Reached only after a null server response or a caught exception.
            return null;
        }

        /// <summary>
        /// Load Items For Selected Category Item
        /// </summary>
        private async Task<List<Item>> LoadCategoryItems(Item _item)
        {
            try
            {
                // The globals are set before the cache lookup, so they hold the tapped category
                // even when the result comes from cache.
                Global.SearchCategoryId = _item.Id;
                Global.SearchCategoryName = _item.Name;

                var cachedResult = await _catalogDataService.GetFromCache("CategoryItems_" + _item.Id.ToString());
                if (Helper.CancelCachingAfterLanguChanged == false && cachedResult != null)
                {
                    return JsonConvert.DeserializeObject<List<Item>>((string)cachedResult);
                }
                else
                {
                    // This local list hides the field of the same name. The search is built fresh
                    // on each call.
                    var searchList = new SearchList();
                    // Every filter list is created empty, and only Category gets an entry.
                    searchList.Brand = new List<Item>();
                    searchList.Category = new List<Item>();
                    searchList.Type = new List<Item>();
                    searchList.Age = new List<Item>();
                    searchList.Color = new List<Item>();

                    // The single category filter carries the tapped item's id and, in its Brand
                    // property, the item's name.
                    searchList.Category.Add(new Item { Id = _item.Id, Brand = _item.Name });
                    searchList.CategoryList = CategoryListType.Search;

                    IsBusy = true;
                    Global.homeViewModel.DisplayProgressPopup = true;
                    
                    // The search result is a flat item list. It is cached under CategoryItems_
                    // plus the category id, which is a separate key from the sub-category cache.
                    var _itemResult = await _catalogDataService.GetAllItems_SearchItems_Async(searchList);
                    if (_itemResult != null)
                    {
                        var serializedItemResult = JsonConvert.SerializeObject(_itemResult, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                        await _catalogDataService.SetIntoCache("CategoryItems_" + _item.Id.ToString(), serializedItemResult, DateTime.Now.AddYears(1));
                        return _itemResult;
                    }
                    else
                    {
                        // A null search result shows a retry dialog, and the method falls through
                        // and returns null.
                        await _dialogService.ShowDialog(Resources.FaildTryAgain, "", Resources.OK);
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp);
                await _dialogService.ShowDialog(exp.Message, "", Resources.OK);
            }
            finally
            {                
                // Cleared on every path, including a cache hit where the flags were never set.
                IsBusy = false;
                Global.homeViewModel.DisplayProgressPopup = false;
            }
            return null;
        }
        //=======================Reset LastPage Variable on Timer Elapsed==============
        bool TimerElapsedResetLastPage()
        {
            // The reset is posted to the main thread, so it happens after this method has already
            // returned false.
            Device.BeginInvokeOnMainThread(()=>
            {
                bLastPage = false;
            });
            return false;
        }
        /// <summary>
        /// Uses the same mapping as the loops in LoadData and LoadCategoryListByParentId. It skips
        /// id 1, uses Helper.BlankImage when there is no image value, and treats a non-empty
        /// children string as having children.
        /// </summary>
        private void AddCategoryItem(ItemChild x)
        {
            if (x.id != 1)
            {
                var obj_img = x.custom_attributes.SingleOrDefault(c => c.attribute_code == "image");
                ListViewItems.Add(new Item
                {
                    Id = x.id,
                    Image = string.IsNullOrEmpty(obj_img?.value) ? Helper.BlankImage : "http://www.shop.example/pub/media/catalog/category/" + obj_img?.value,
                    Name = x.name,
                    HasChild = !string.IsNullOrEmpty(x.children)
                });
            }
        }
    }
}
