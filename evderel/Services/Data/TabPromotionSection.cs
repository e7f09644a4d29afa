/*
 * Drives the promotions tab. It loads offer items from the catalog service into ListViewItems and
 * offers pull-to-refresh, load-more, item-tap and add-to-cart commands. The first selection of the
 * tab queues the initial LoadData onto the main thread. Later loads come from GetNextPage (load
 * more) and RefreshData (pull to refresh), which both use IsBusy to keep a second load from
 * starting while one runs. In LoadData, Helper.CheckIfOnlineHaveUpdates decides whether fetched
 * items are appended and whether the last page is reached. The bLastPage flag then blocks further
 * load-more until a two-second timer, a refresh or a selection change clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Diagnostics;
using evderel.Constants;
using evderel.Models;
using evderel.ViewModels;
using evderel.Services;
using evderel.Contracts.Services.Data;
using System.Threading;
using evderel.Contracts.Services.General;
using evderel.AppResources;

namespace evderel.Services.Data
{
    /// <summary>
    /// IsBusy, EmptyItemsTitle, ShowFailMsg and the MsgPopup* properties used here come from
    /// BaseService.
    /// </summary>
    public class TabPromotionSection : BaseService, ITabPromotionSection
    {
        private readonly ICatalogDataService _catalogDataService;
        private readonly IDialogService _dialogService;
        private readonly IConnectionService _connectionService;
        private readonly INavigationService _navigationService;

        public ICommand AddToCartCommand
        {
            get { return new Command<Models.Item>(AddToCart); }
        }

        /// <summary>
        /// Acts only on items whose Type_id is "simple"; other item types are ignored without any
        /// message.
        /// </summary>
        private async void AddToCart(Models.Item item)
        {
            if (item.Type_id == "simple")
            {
                Global.homeViewModel.DisplayProgressPopup = true;

                MagentoModels.CartTotalRootObject cartResponse = await _catalogDataService.SaveCartItem(item, OperationType.Add);
                // A null response is treated as a refusal to add more items, and the user is shown
                // that warning.
                if (cartResponse != null)
                {
                    Global.homeViewModel.DisplayProgressPopup = false;

                    // The cart badge count is taken from the server's items_qty rather than
                    // incremented locally.
                    Utility.GlobalResources.Current.CartCount = cartResponse.items_qty;

                    Global.IsCartUpdated = true;

                    _dialogService.ShowToast(Resources.ProductAddedToCart);
                }
                else
                {
                    Global.homeViewModel.DisplayProgressPopup = false;

                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.CantAddMoreItemsToCart;
                    MsgPopupIsOpened = true;
                }

            }

        }

        public ICommand GoToCartTopBarCommand
        {
            get { return new Command(OnGoToCartTopBarCommand); }
        }

        private async void OnGoToCartTopBarCommand()
        {
            await _navigationService.NavigateToAsync<CartViewModel>();
        }

        public ICommand GridItemTappedCommand
        {
            get { return new Command<Models.Item>(OnGridItemTappedCommand); }
        }

        /// <summary>
        /// Fetches the full item details by Sku before navigating, so the details page opens with
        /// complete data; a null result shows a retry message instead.
        /// </summary>
        private async void OnGridItemTappedCommand(Models.Item item)
        {
            try
            {
                Global.homeViewModel.DisplayProgressPopup = true;

                Models.ItemDetails itemDetails = await _catalogDataService.Item_GetBySku(item.Sku);

                Global.homeViewModel.DisplayProgressPopup = false;

                if (itemDetails != null)
                    await _navigationService.NavigateToAsync<ItemDetailViewModel>(itemDetails);
                else
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.FaildTryAgain;
                    MsgPopupIsOpened = true;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                await _dialogService.ShowDialog(Resources.FaildTryAgain + " : " + ex.Message, "", Resources.OK);
            }
            finally
            {
                // The finally block hides the progress popup again even when the fetch throws or
                // the dialog is shown.
                Global.homeViewModel.DisplayProgressPopup = false;
            }
        }

        /// <summary>
        /// Set when the last page has been reached. While true, GetNextPage skips loading; it is
        /// cleared by the reset timer, by RefreshData and by every selection change.
        /// </summary>
        private bool bLastPage;

        private ViewModels.HomeViewModel _homeViewModel;
        public ViewModels.HomeViewModel homeViewModel
        {
            get { return _homeViewModel; }
            set { _homeViewModel = value; }
        }

        private ObservableCollection<Models.Item> _listViewItems;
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
        /// Both icon setters rerun OnIsSelectedChanged, which recomputes Icon and, if the tab is
        /// selected and nothing is loaded yet, starts the first load.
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
                    OnPropertyChanged("Icon");
                }
            }
        }

        private bool isSelected;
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
        /// Must be true for GetNextPage to load; each successful LoadData sets it to true again.
        /// </summary>
        private Boolean bAllowLoadMore = true;

        /// <summary>
        /// Resets bLastPage on every call, so reselecting the tab allows load-more again.
        /// </summary>
        private async Task OnIsSelectedChanged()
        {
            Icon = IsSelected ? SelectedIcon : NormalIcon;

            bLastPage = false;

            if (IsSelected)
            {
                try
                {
                    if (IsSelected && Constants.Global.IsTabDetailsPage)
                    {
                        Constants.Global.IsTabDetailsPage = false;

                        Helper.SelectHomeTabByIndex(MainTab.Offers);

                        await _navigationService.PopToRootAsync();
                    }

                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

                // Offline, the failure message is shown and no load starts, so ListViewItems stays
                // null and the next selection tries again.
                if (!_connectionService.IsConnected)
                {
                    await ShowFailMsg(Resources.CheckInternetConnection, false);

                }
                else
                {
                    // Only the first load happens on selection; once ListViewItems exists,
                    // switching back to the tab keeps the current list.
                    if (ListViewItems == null)
                    {
                        // The load is queued to a pool thread and then marshalled back to the main
                        // thread, so LoadData runs on the UI thread after this method returns.
                        ThreadPool.QueueUserWorkItem(async o => {

                            Device.BeginInvokeOnMainThread(async () =>
                            {

                                await LoadData();


                            });

                        });
                    }
                }

            }
        }

        public ICommand RefreshCommand
        {
            get { return new Command(async () => await RefreshDataAsync()); }
        }

        /// <summary>
        /// IsRefreshing stays true for at least RefreshDuration seconds, plus however long
        /// RefreshData takes.
        /// </summary>
        private async Task RefreshDataAsync()
        {
            IsRefreshing = true;

            await Task.Delay(TimeSpan.FromSeconds(RefreshDuration));

            // If a load is already running, RefreshData returns at once and the spinner is simply
            // cleared after the delay.
            await RefreshData();

            IsRefreshing = false;
        }

        public ICommand DrawerNavBarSearchCommand
        {
            get { return new Command(OnDrawerNavBarSearchCommand); }
        }

        private async void OnDrawerNavBarSearchCommand()
        {
            IsBusy = true;
            await _navigationService.NavigateToAsync<SearchViewModel>();
            IsBusy = false;
        }

        public ICommand LoadMoreDataCommand
        {
            get { return new Command(async () => await LoadMoreData()); }
        }

        /// <summary>
        /// Called by the load-more command; the paging and guard logic lives in GetNextPage.
        /// </summary>
        private async Task LoadMoreData()
        {
            await GetNextPage();
        }

        /// <summary>
        /// Holds the page counter that GetNextPage and RefreshData move and that LoadData steps
        /// back when the last page is hit.
        /// </summary>
        SearchList searchList = new SearchList();


        private const int MaximumItemCount = 50;
        private const int PageSize = 10;
        private int itemCount = 10;
        /// <summary>
        /// Length in seconds of the delay that RefreshDataAsync awaits.
        /// </summary>
        private const int RefreshDuration = 1;

        Models.Item itemMenuTimerElapsed;

        private bool isRefreshing;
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


        private string title;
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

        public TabPromotionSection(IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService, ICatalogDataService catalogDataService, IAuthenticationService authenticationService, Akavache.IBlobCache cache = null) : base(cache, connectionService, navigationService)
        {

            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _connectionService = connectionService;

            Title = Resources.TabTextPromotion.ToUpper();
        }

        /// <summary>
        /// Fetches the offer items and merges them into ListViewItems. The first load assigns the
        /// built collection directly. Later loads append to the existing collection only when
        /// CheckIfOnlineHaveUpdates reports new items. Any exception is logged and shown as a retry
        /// message.
        /// </summary>
        public async Task LoadData()
        {

            //---- start timer for check run time
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            //--------------------------------------


            try
            {
                List<Models.Item> items = null;
                Boolean bAdded = false;


                if (!bLastPage)
                {
                    items = await _catalogDataService.GetOffersItems();

                    // The tuple's first value says whether items were added and its third whether
                    // this is the last page; the middle value is discarded.
                    if (items != null && items.Count > 0)
                    {
                        (bAdded, _, bLastPage) = Helper.CheckIfOnlineHaveUpdates(ListViewItems, items);
                       
                    }

                    // An empty result shows the no-data title, marks the last page and returns
                    // early. No reset timer is started on this path, so the flag stays set until a
                    // refresh or a selection change.
                    if (items != null && items.Count == 0)
                    {

                        EmptyItemsTitle = Resources.NoDataFound;

                        bLastPage = true;

                        return;
                    }
                }


                // Rolls back the page counter that GetNextPage advanced and starts a one-shot
                // timer. For example, CurrentPage goes 2 → 1, and two seconds later bLastPage is
                // false so load-more can try again.
                if (bLastPage == true)
                {
                    searchList.CurrentPage--;

                    Device.StartTimer(TimeSpan.FromMilliseconds(2000), TimerElapsedResetLastPage);
                }



                ObservableCollection<Models.Item> collection = Helper.SetItemMenuContent(items);

                // On the first load the new collection replaces the null list whether or not
                // bAdded is set.
                if (ListViewItems == null)
                {
                    ListViewItems = collection;

                }
                else
                {
                    if (bAdded)
                    {
                        collection.ToList().ForEach(x =>
                        {
                            ListViewItems.Add(x);
                        });
                    }

                }

                // Reached only when the load finished without an exception and without the
                // empty-result return.
                bAllowLoadMore = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception: " + ex);
                await ShowFailMsg(Resources.FaildTryAgain);
            }

            stopWatch.Stop();
        }

        /// <summary>
        /// Clears bLastPage on the main thread, the same thread where LoadData reads and writes it.
        /// </summary>
        private bool TimerElapsedResetLastPage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                bLastPage = false;
            });


            return false; // True = Repeat again, False = Stop the timer
        }

        /// <summary>
        /// The IsBusy check drops load-more requests while another load or refresh is running. The
        /// page counter is moved forward first and moved back if loading is not allowed. For
        /// example, with CurrentPage 3 and bLastPage true it goes to 4 and back to 3.
        /// </summary>
        private async Task GetNextPage()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            if (searchList != null)
            {
                searchList.CurrentPage = searchList.CurrentPage + 1;

                if (bAllowLoadMore == true && bLastPage == false)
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

        /// <summary>
        /// Resets paging to page 1 and clears the list, then loads again; it is skipped entirely
        /// while IsBusy is set.
        /// </summary>
        private async Task RefreshData()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;


            if (searchList != null)
            {
                searchList.CurrentPage = 1;
                bLastPage = false;

      
                // The existing collection is cleared rather than replaced, so ListViewItems stays
                // non-null. LoadData then takes its append branch and adds items only when
                // CheckIfOnlineHaveUpdates reports them as added.
                Helper.ClearObservableCollection(ListViewItems);

             
                await LoadData();
            }

            IsBusy = false;
        }

    }
}
