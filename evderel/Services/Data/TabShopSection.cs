/*
 * Backs the Shop tab. It holds the tab's title, icons and selection state, and when the tab is
 * selected it fills ListViewItems with the brand categories from the shared category list. Tapping
 * a brand runs CollectionItemSelected. If the brand has child categories, LoadCategoryList fetches
 * them and the category page opens; otherwise LoadCategoryItems fetches the brand's products and
 * the filtered item list opens. Both loaders read the catalog service's cache first, keyed by a
 * prefix plus the category id, and on a miss fetch from the service and cache the JSON for a year.
 * The global DisplayProgressPopup flag on the home view model is both the progress indicator and a
 * guard that ignores taps while a load runs.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.Net.Http;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.MagentoModels;
using evderel.Models;
using evderel.Services.Data;

namespace evderel.Services.Data
{
    /// <summary>
    /// IsBusy, ListViewItems, IsConnected and HandleException are used below but not declared here,
    /// so they come from BaseService.
    /// </summary>
    public class TabShopSection : BaseService, ITabShopSection
    {
        private readonly ICatalogDataService _catalogDataService;
        private readonly Contracts.Services.General.IDialogService _dialogService;
        private readonly Contracts.Services.General.IConnectionService _connectionService;
        private readonly Contracts.Services.General.INavigationService _navigationService;

        private ObservableCollection<ItemData> _collectionView;

        private Contracts.Services.Data.IAuthenticationService _authenticationService;

        private string name;
        /// <summary>
        /// This setter, like those of NormalIcon, SelectedIcon, Icon and IsSelected, runs
        /// OnIsSelectedChanged on a real change, so the brand list is rebuilt even when only a name
        /// or icon changes while the tab is selected.
        /// </summary>
        public string Name
        {
            get => name;
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                    OnIsSelectedChanged();
                }
            }
        }


        private string normalIcon;
        public string NormalIcon
        {
            get => normalIcon;
            set
            {
                if (normalIcon != value)
                {
                    normalIcon = value;
                    OnPropertyChanged(nameof(NormalIcon));
                    OnIsSelectedChanged();
                }
            }
        }

        private string selectedIcon;
        public string SelectedIcon
        {
            get => selectedIcon;
            set
            {
                if (selectedIcon != value)
                {
                    selectedIcon = value;
                    OnPropertyChanged(nameof(SelectedIcon));
                    OnIsSelectedChanged();
                }
            }
        }

        private string icon;
        public string Icon
        {
            get => icon;
            set
            {
                if (icon != value)
                {
                    icon = value;
                    OnPropertyChanged(nameof(Icon));
                    OnIsSelectedChanged();
                }
            }
        }

        private string title;
        public string Title
        {
            get => title;
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this one raises PropertyChanged on every assignment, even
        /// when the same collection is assigned.
        /// </summary>
        public ObservableCollection<ItemData> CollectionView
        {
            get => _collectionView;
            set
            {
                _collectionView = value;
                OnPropertyChanged(nameof(CollectionView));
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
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

        /// <summary>
        /// Being async void, this runs synchronously up to its first await. Callers cannot await
        /// it, and only the navigation step is wrapped in the try.
        /// </summary>
        private async void OnIsSelectedChanged()
        {
            // Assigning Icon re-enters this method through the Icon setter. The nested pass
            // computes the same icon, so that setter sees no change and the recursion stops there.
            Icon = isSelected ? selectedIcon : normalIcon;
            try
            {
                // The flag is cleared before the await. Any later pass of this method, such as the
                // outer call after the nested one, then skips the tab switch and the pop.
                if (IsSelected && evderel.Constants.Global.IsTabDetailsPage)
                {
                    evderel.Constants.Global.IsTabDetailsPage = false;

                    Helper.SelectHomeTabByIndex(MainTab.Shop);
                    await _navigationService.PopToRootAsync();

                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }

            if (IsSelected)
            {

                // Keeps only categories whose ParentId equals the integer value of
                // CategoryListEnum.ShopByBrand. If CategorySharedList is null, the ?. yields null,
                // and ListViewItems stays an empty new collection.
                var brandCategories = 
                
                    (evderel.Constants.Global.CategorySharedList
                        ?.Where(x => x.ParentId == Convert.ToInt32(CategoryListEnum.ShopByBrand)));

                ListViewItems = new ObservableCollection<Item>();
                if (brandCategories != null)
                {
                    foreach (var categoryItem in brandCategories)
                    {
                        ListViewItems.Add(

                            new Item
                            {
                                Image = categoryItem.Image,
                                Id = categoryItem.Id,
                                Name = categoryItem.Name,
                                HasChild = categoryItem.HasChild
                            }
                        );
                    }
                }
            }

           


        }

        /// <summary>
        /// Each read of this property builds a new Command instance.
        /// </summary>
        public ICommand GoToCartTopBarCommand
        {
            get { return new Command(OnGoToCartTopBarCommand); }
        }
        
        private async void OnGoToCartTopBarCommand()
        {
        
            await _navigationService.NavigateToAsync<ViewModels.CartViewModel>();
        }
         
 

        public ICommand DrawerNavBarSearchCommand
        {
            get { return new Command(OnDrawerNavBarSearchCommand); }
        }

        /// <summary>
        /// IsBusy is reset only after the navigation task completes.
        /// </summary>
        private async void OnDrawerNavBarSearchCommand()
        {
            IsBusy = true;

          await  _navigationService.NavigateToAsync<ViewModels.SearchViewModel>();



            IsBusy = false;

        }



        public ICommand CollectionItemSelectedCommand
        {
            // The binding must pass an Item as the command parameter.
            get { return new Command<Item>(CollectionItemSelected); }
        }


        private async void CollectionItemSelected(Item item)
        {
            // When IsConnected reports false, the tap does nothing here.
            if (await IsConnected() == false)
                return;

            // A tap that arrives while a previous load still shows the popup is dropped.
            if (Constants.Global.homeViewModel.DisplayProgressPopup)
            {
                return;
            }
            try
            {

                Constants.Global.homeViewModel.DisplayProgressPopup = true;


                if (item.HasChild)
                {  var model =    await LoadCategoryList(item);
                    // A failed load has already shown its dialog and opens nothing.
                    if (model == null) return;
                    // The loader's finally cleared the guard; it is set again until the page is open.
                    Constants.Global.homeViewModel.DisplayProgressPopup = true;
                    // ParentCategoryName is set on the returned model, whether that model came
                    // from the cache or from the service.
                    model.ParentCategoryName = item.Name;
                    await _navigationService.NavigateToAsync<ViewModels.CategoryViewModel>(model);

                }
                else
                {
                    // A null result here means the loader has already shown a dialog, so no page
                    // opens.
                    var model = await LoadCategoryItems(item);
                    Constants.Global.homeViewModel.DisplayProgressPopup = true;
                    if (model != null) await _navigationService.NavigateToAsync<ViewModels.FilterItemsViewModel>(model);

                }


                return;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                System.Console.WriteLine(ex);
                return;
            }
            finally
            {
                // The loaders clear the popup flag in their own finally blocks too, and it is set
                // again after them. This line makes sure it is always cleared, even on an early
                // failure.
                Constants.Global.homeViewModel.DisplayProgressPopup = false;
            }
        }
        /// <summary>
        /// Has no body, so awaiting it completes at once with no effect.
        /// </summary>
        public async Task LoadData()
        {
        }

        public TabShopSection(Contracts.Services.General.IConnectionService connectionService,
            Contracts.Services.General.INavigationService navigationService,
            Contracts.Services.General.IDialogService dialogService,
            Contracts.Services.Data.IAuthenticationService authenticationService,
            ICatalogDataService catalogDataService,

            IBlobCache cache = null) : base(cache, connectionService, navigationService)
        {
            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _connectionService = connectionService;
            _authenticationService = authenticationService;
            // The tab title is the localized shop text, upper-cased with the current culture's
            // rules.
            Title = evderel.AppResources.Resources.TabTextShop.ToUpper();


        }
        /// <summary>
        /// Returns the product list for a leaf category, or null after showing a failure dialog or
        /// an exception message.
        /// </summary>
        private async Task<List<Item>> LoadCategoryItems( Item _item)
        {
            try
            {
                // These globals are set before the cache check, so they change on a cache hit, on
                // a fetch and on a failed load alike.
                evderel.Constants.Global.SearchCategoryId = _item.Id;
                evderel.Constants.Global.SearchCategoryName = _item.Name;

                // For example, an item with Id 42 is looked up under the key "CategoryItems_42".
                object jsonData = await _catalogDataService.GetFromCache("CategoryItems_" + _item.Id.ToString());
                // When CancelCachingAfterLanguChanged is true, a cached entry is ignored and
                // overwritten by a fresh fetch. The entry must be a string, because any other type
                // makes the cast throw into the catch below.
                if (Helper.CancelCachingAfterLanguChanged == false && jsonData != null)


                {
                    return JsonConvert.DeserializeObject<List<Item>>((string)jsonData);
                }






                // Every filter list is created empty rather than left null. Only Category gets an
                // entry, the tapped item, whose name goes into that entry's Brand property.
                SearchList search = new SearchList();

                search.Brand = new List<Item>();
                search.Category = new List<Item>();
                search.Type = new List<Item>();
                search.Age = new List<Item>();
                search.Color = new List<Item>();

                search.Category.Add(new Item() { Id = _item.Id, Brand = _item.Name });
                search.CategoryList = CategoryListType.Search;

                // Shows the progress popup only for the network path; the finally clears it on
                // every path.
                evderel.Constants.Global.homeViewModel.DisplayProgressPopup = true;


                // A null result from the service is treated as a failure and leads to the dialog
                // in the else branch.
                List<Item> list_item = await _catalogDataService.GetAllItems_SearchItems_Async(search);

                if (list_item != null)
                {



                    // Null properties are left out of the JSON, so they come back with their
                    // default values when read from the cache.
                    var strResult = JsonConvert.SerializeObject(list_item, Formatting.None,
                        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                    // The entry expires one year after the moment it is written.
                    await _catalogDataService.SetIntoCache("CategoryItems_" + _item.Id.ToString(), strResult,
                        DateTimeOffset.Now.AddYears(1));

                    return list_item;
                  

                }


                else
                {
                    await _dialogService.ShowDialog(evderel.AppResources.Resources.FaildTryAgain, "",evderel.AppResources.Resources.OK);
                }


            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
                await _dialogService.ShowDialog(ex.Message, "", evderel.AppResources.Resources.OK);
            }
            finally
            {
                evderel.Constants.Global.homeViewModel.DisplayProgressPopup = false;
            }

            // This point is reached only after the dialog in the else branch or the catch.
            return null;
        }


        /// <summary>
        /// Returns the child categories of the tapped item, with ItemId set to its id, or null
        /// after a dialog. It uses the same cache-then-fetch pattern as LoadCategoryItems, under
        /// the key prefix "CategoryParent_".
        /// </summary>
        private async Task<CategoryListResponse> LoadCategoryList(Item _item)
        {
            try
            {
                object jsonData = await _catalogDataService.GetFromCache("CategoryParent_" + _item.Id.ToString());

                if (Helper.CancelCachingAfterLanguChanged == false && jsonData != null)


                {

                    CategoryListResponse response ;

                    response =  JsonConvert.DeserializeObject<CategoryListResponse>((string)jsonData);
                    // ItemId is set again on the deserialized copy, so the returned model carries
                    // the tapped item's id on a cache hit too.
                    response.ItemId = _item.Id;
                    return response;
                }


                // These flags are raised only on a cache miss, but the finally clears both on
                // every path, cache hits included.
                IsBusy = true;
                evderel.Constants.Global.homeViewModel.DisplayProgressPopup = true;

                List<int> categoryIds;
                // The service takes a list of parent ids; here it is just the tapped one, for
                // example [7] for Id 7.
                categoryIds = new List<int>() { _item.Id};


                var result =
                       await _catalogDataService.GetChildCategoriesByParentId(categoryIds);

                if (result != null)
                {

                    // ItemId is set before serializing, so the cached JSON already holds it.
                    result.ItemId =_item.Id;
                    var strResult = JsonConvert.SerializeObject(result, Formatting.None,
                        new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                    await _catalogDataService.SetIntoCache("CategoryParent_" + _item.Id.ToString(), strResult,
                        DateTimeOffset.Now.AddYears(1));

                    return result;
                }


                else
                { 
                    await _dialogService.ShowDialog(evderel.AppResources.Resources.FaildTryAgain, "", evderel.AppResources.Resources.OK);
                }


            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex);
                await _dialogService.ShowDialog(ex.Message, "", evderel.AppResources.Resources.OK);
            }
            finally
            {
                // Resetting here covers the success, empty-result and exception paths, so neither
                // flag stays raised after this method returns.
                IsBusy = false;
                evderel.Constants.Global.homeViewModel.DisplayProgressPopup = false;
            }

            return null;
        }

    }
    
}
