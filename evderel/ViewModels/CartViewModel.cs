/*
 * Backs the cart page. It loads the online cart lines of the logged-in user or the guest, shows
 * them with prices in the current currency, and lets the user change quantities, delete lines,
 * clear the cart or go on to checkout. LoadData builds the item list from the server lines, taking
 * image, brand and eye sizes from the cached ApiConstants.itemListCartList when a SKU matches,
 * then calls UpdateCartTotal. UpdateCartTotal is the shared step after each change: it writes
 * items_qty to GlobalResources.Current.CartCount, the local cache and Title, and formats subtotal,
 * discount, shipping, tax and total.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.MagentoModels;
using evderel.Models;
using evderel.Utility;
using evderel.ViewModels.Base;
using Xamarin.Forms;

namespace evderel.ViewModels
{
    class CartViewModel : ViewModelBase
    {
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;
        private readonly IDialogService _dialogService;
        private readonly IConnectionService _connectionService;
        private readonly INavigationService _navigationService;

        private bool bAllowLoadMore = true;
        private bool bLastPage = false;
        private Models.SearchList searchList = new Models.SearchList();
        private Models.Item itemMenuTimerElapsed;
        private IAuthenticationService _authenticationService;
        private Models.Customer customer;
        private string _title;
        private bool _isControlsVisible;
        private string _shippingAmount;
        private string _shippingAmountTitle;
        private string _couponDiscount;
        private string _couponDiscountTitle;
        private string _itemsCount;
        private string _subTotal;
        private string _deliveryCharge;
        private string _total;
        private double _couponValue;
        private bool _editCartVisible;
        private HomeViewModel _homeViewModel;
        private ObservableCollection<Models.Item> _listViewItems;
        private string _TaxAmountTitle;
        private string _TaxAmount;
        private bool _isSelectedMyAddressTab;
        private bool _isSelectedNewAddressTab;
        private Models.PaymentDetails _paymentDetails;
        private bool _isSelected;
        private string _firstNameNew;
        private string _lastNameNew;
        private string _mobileNumberNew;
        private string _addressNew;
        private string _blockNew;
        private string _streetNew;
        private string _buildingNew;
        private string _flatNew;
        private string _firstName;
        private string _lastName;
        private string _userName;
        private string _oldPassword;
        private string _password;
        private string _passwordconfirm;
        private string _email;
        private string _mobileNumber;
        private string _address;
        private string _block;
        private string _street;
        private string _flat;
        private string _building;
        private string _phoneNumber;
        private string _latitude;
        private string _longitude;
        private bool _isShippingMethodsDisplayed;
        private string _couponCode;

        public ICommand ContinueShoppingCommand
        {
            get
            {
                return new Command(OnContinueShoppingCommand);
            }
        }
        /// <summary>
        /// Selects the home tab first and then navigates to HomeViewModel, the same flow as the
        /// payment result page.
        /// </summary>
        private async void OnContinueShoppingCommand()
        {
           
            Services.Helper.SelectHomeTabByIndex(MainTab.Home);
            await _navigationService.NavigateToAsync<HomeViewModel>();

        }



        public ICommand DeleteCommand
        {
            get
            {
                return new Command<Models.Item>(OnDeleteCommand);
            }
        }
        /// <summary>
        /// Removes one line on the server through SaveCartItem. The line leaves the list only when
        /// the server returns the updated cart, so a failed call keeps it shown. The returned cart
        /// is handed to UpdateCartTotal, which then needs no second totals request.
        /// </summary>
        private async void OnDeleteCommand(Models.Item itemMenu)
        {
            DisplayProgressPopup = true;

            var cartItems = await _catalogDataService.SaveCartItem(itemMenu, OperationType.Remove);

            if (cartItems != null)
            {
                // The count comes from the server reply rather than from counting the remaining
                // lines, so a line with quantity 3 lowers it by 3.
                ListViewItems.Remove(itemMenu);
                GlobalResources.Current.CartCount = cartItems.items_qty;
                UpdateCartTitle();
                // When the last line goes, no totals are fetched. Instead the controls are hidden,
                // the empty message is shown, and the in-memory cart list is reset to an empty
                // list that is also written to the cache with a one-year expiry.
                if (ListViewItems.Count == 0)
                {
                    EmptyItemsTitle = AppResources.Resources.YourCartIsEmpty;

                    IsBusy = false;
                    IsControlsVisible = false;
                    ApiConstants.itemListCartList = new List<Models.Item>();
              
                    await _catalogDataService.SetIntoCache(CacheNameConstants.AllItems_CartList, ApiConstants.itemListCartList, DateTimeOffset.Now.AddYears(1));
                }
                else
                {
                    await UpdateCartTotal(cartItems);
                }
                
            }

            // The popup is cleared whether or not the removal succeeded.
            DisplayProgressPopup = false;

        }
        /// <summary>
        /// Starts empty, so the total label shows nothing until UpdateCartTotal sets it.
        /// </summary>
        private string _totalTitle = "";

        public ICommand MinusCommand
        {
            get
            {
                return new Command<Models.Item>(OnMinusCommand);
            }
        }
        /// <summary>
        /// A quantity of 1 or less does nothing, so this button never drops a line to zero;
        /// removing a line goes through DeleteCommand. Otherwise the current quantity minus one
        /// (for example 3 becomes "2") is sent as a string to the user or guest online cart. A null
        /// result leaves the item unchanged and shows no message.
        /// </summary>
        private async void OnMinusCommand(Models.Item itemMenu)
        {
            if (itemMenu.Quantity > 1)
            {
                DisplayProgressPopup = true;
                AddToCartBundleResult onlineResult = null;
                if (_authenticationService.IsUserAuthenticated())
                {
                    onlineResult = await _catalogDataService.UpdateUserOnlineCartItemQty(Global.UserProfile.UserToken, itemMenu, (itemMenu.Quantity - 1).ToString());
                }
                else
                {
                    onlineResult = await _catalogDataService.UpdateGuestOnlineCartItemQty(itemMenu, (itemMenu.Quantity - 1).ToString());
                }
                // The popup is hidden before the totals refresh below, so UpdateCartTotal's own
                // request runs without it.
                DisplayProgressPopup = false;
                if (onlineResult != null)
                {
                    // Quantity and line price come from the server result, so a quantity the
                    // server adjusts is what gets shown, in dollars when selected, as in LoadData.
                    itemMenu.Quantity = onlineResult.qty;
                    // Example: price 4.5 and qty 2 give " 9.000 " followed by the currency text.
                    // In dollars with a rate of 3.3, the value is 4.5 * 3.3 * 2 = 29.700. The
                    // "#.000" format drops a leading zero, so 0.5 shows as ".500".
                    if (Services.Helper.CurrentCurrency == "Dollar")
                        itemMenu.PriceFormatted = String.Format(" {0:#.000} " + AppResources.Resources.CurrencyDollar, onlineResult.price * Services.Helper.CurrentRate * onlineResult.qty);
                    else
                        itemMenu.PriceFormatted = String.Format(" {0:#.000} " + AppResources.Resources.Currency, onlineResult.price * onlineResult.qty);
                    // Passing null makes UpdateCartTotal fetch the totals itself, because the
                    // quantity call returns an AddToCartBundleResult rather than a
                    // CartTotalRootObject.
                    await UpdateCartTotal(null);


                }
            }
        }

        public ICommand PlusCommand
        {
            get
            {
                return new Command<Models.Item>(OnPlusCommand);
            }
        }
        /// <summary>
        /// No upper bound is checked here: the current quantity plus one is sent and the server's
        /// reply decides. Any null reply is shown to the user as the out-of-stock dialog.
        /// </summary>
        private async void OnPlusCommand(Models.Item itemMenu)
        {
            DisplayProgressPopup = true;

            AddToCartBundleResult onlineResult = null;
            if (_authenticationService.IsUserAuthenticated())
            {
                onlineResult = await _catalogDataService.UpdateUserOnlineCartItemQty(Global.UserProfile.UserToken, itemMenu, (itemMenu.Quantity + 1).ToString());
            }
            else
            {
                onlineResult = await _catalogDataService.UpdateGuestOnlineCartItemQty(itemMenu, (itemMenu.Quantity + 1).ToString());
            }
            DisplayProgressPopup = false;
            if (onlineResult != null)
            {
                // The displayed quantity and price are whatever the server returned, formatted the
                // same way as in OnMinusCommand.
                itemMenu.Quantity = onlineResult.qty;
                if (Services.Helper.CurrentCurrency == "Dollar")
                    itemMenu.PriceFormatted = String.Format(" {0:#.000} " + AppResources.Resources.CurrencyDollar, onlineResult.price * Services.Helper.CurrentRate * onlineResult.qty);
                else
                    itemMenu.PriceFormatted = String.Format(" {0:#.000} " + AppResources.Resources.Currency, onlineResult.price * onlineResult.qty);
                await UpdateCartTotal(null);
            }
            else
            {
                await _dialogService.ShowDialog(AppResources.Resources.OutOfStock, "Error", AppResources.Resources.OK);

            }
        }



        public ICommand EditListCommand
        {
            get
            {
                return new Command(OnEditListCommand);
            }
        }
        /// <summary>
        /// Only toggles edit mode. Nothing is awaited, so the handler runs synchronously.
        /// </summary>
        private async void OnEditListCommand()
        {
            EditCartVisible = !EditCartVisible;

    
            return;
        }
        public ICommand CheckoutCommand
        {
            get
            {
                return new Command(OnCheckoutCommand);
            }
        }
        /// <summary>
        /// Goes to the address step with no navigation data; the cart lines are not passed along.
        /// </summary>
        private async void OnCheckoutCommand()
        {
            await _navigationService.NavigateToAsync<CartAddressViewModel>();
        }

        public ICommand BackToShoppingCommand
        {
            get
            {
                return new Command(OnBackToShoppingCommand);
            }
        }
        private async void OnBackToShoppingCommand()
        {
            await _navigationService.PopToAsync();
        }

        public ICommand ClearListCommand
        {
            get
            {
                return new Command(OnClearListCommand);
            }
        }
        /// <summary>
        /// Removes lines one at a time, awaiting each server call in turn. The loop runs over a
        /// copy, so removing from ListViewItems does not disturb the enumeration.
        /// </summary>
        private async void OnClearListCommand()
        {
            var savedList = this.ListViewItems.ToList(); 

            foreach (var model in savedList)
            {
                var cartItems = await _catalogDataService.SaveCartItem(model, OperationType.Remove);
                if (cartItems != null)
                {
                    // Each successful reply overwrites the count, so after the loop it holds the
                    // value from the last successful removal.
                    GlobalResources.Current.CartCount = cartItems.items_qty;
                    for (int i = 0; i < ListViewItems.Count; i++)
                    {
                        // Lines are matched by CartItemID rather than by reference.
                        if (ListViewItems[i].CartItemID == model.CartItemID)
                        {
                            ListViewItems.Remove(ListViewItems[i]);

                        }
                    }
                    // The controls are hidden after the first successful removal, even if later
                    // removals return null.
                    IsControlsVisible = false;


                }
            }

            // The empty state and a zero count are set only once every item is removed; items
            // whose server removal returned null stay listed and counted.
            if (ListViewItems.Count == 0)
            {
                EmptyItemsTitle = AppResources.Resources.YourCartIsEmpty;
                IsBusy = false;
                // The count is set to zero directly here rather than taken from a server reply.
                GlobalResources.Current.CartCount = 0;
            }

        }


        public ICommand GridItemTappedCommand
        {
            get
            {
                return new Command<Models.Item>(OnGridItemTappedCommand);
            }
        }
        /// <summary>
        /// The tapped item is passed to ItemDetailViewModel as its navigation data.
        /// </summary>
        private void OnGridItemTappedCommand(Models.Item item)
        {
            try
            {

                _navigationService.NavigateToAsync<ItemDetailViewModel>(item);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        public ICommand LoadMoreCommand
        {
            get
            {
                return new Command<object>(OnLoadMoreCommand);
            }
        }
        private async void OnLoadMoreCommand(object obj)
        {
            if (this.ListViewItems is null || this.ListViewItems.Count == 0) { return; }

            IsBusy = true;
            IsBusy = false;
        }

        /// <summary>
        /// Puts the page in its loading state (busy, controls hidden, no empty message) before any
        /// data arrives. LoadData applies the same state again when InitializeAsync runs.
        /// </summary>
        public CartViewModel(IConnectionService connectionService, INavigationService navigationService,
            IDialogService dialogService,
            ICatalogDataService catalogDataService, ISettingsService settingsService, IAuthenticationService authenticationService)
         : base(connectionService, navigationService, dialogService)
        {
            IsControlsVisible = false;
            EmptyItemsTitle = string.Empty;
            EditCartVisible = false;
            IsBusy = true;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
            _dialogService = dialogService;
            _navigationService = navigationService;
            _connectionService = connectionService;
            _authenticationService = authenticationService;

            // When offline, the dialog is shown without awaiting and the title update is skipped.
            // The services are already stored, so InitializeAsync can still load the cart.
            if (!connectionService.IsConnected)
            {
                _dialogService.ShowDialog(evderel.AppResources.Resources.CheckInternetConnection, "", evderel.AppResources.Resources.OK);
                return;
            }
            // Title shows the shared cart count as known at construction, before the server is
            // asked.
            UpdateCartTitle();
      
       

        }



        /// <summary>
        /// The cart is loaded before paymentDetails is stored, so paymentDetails is still null
        /// while LoadData and its totals run. Other argument types are ignored.
        /// </summary>
        public override async Task InitializeAsync(object data)
        {
          

            await LoadData();
            if (data is Models.PaymentDetails)
            {
                paymentDetails = data as Models.PaymentDetails;
            }

        }

        /// <summary>
        /// Resets the page to its loading state, then fetches the online cart lines for the user
        /// (by token) or for the guest. A null reply shows the empty message and stops; the finally
        /// block still hides the popup. Otherwise each line becomes a Models.Item.
        /// </summary>
        public async Task LoadData()
        {
            try
            {


                IsControlsVisible = false;
                EmptyItemsTitle = string.Empty;
                EditCartVisible = false;
                IsBusy = true;
                DisplayProgressPopup = true;
                List<AddToCartBundleResult> getUserCartItemsResult = null;
                if (_authenticationService.IsUserAuthenticated())
                {
                    getUserCartItemsResult = await _catalogDataService.LoadUserOnlineCartItems(Global.UserProfile.UserToken);
                }
                else
                {
                    getUserCartItemsResult = await _catalogDataService.LoadGuestOnlineCartItems();

                }
                if (getUserCartItemsResult == null)
                {
                    EmptyItemsTitle = AppResources.Resources.YourCartIsEmpty;
                    IsBusy = false;
                    return;
                }
                var items = new List<Models.Item>();

                // This inner catch keeps the items built before a failure, so a failing line cuts
                // the list short instead of aborting the whole load.
                try
                {
                    // Each server line is matched to the cached list by SKU. A match with a
                    // non-empty SKU keeps the cached image, brand, configurable SKU and eye sizes.
                    // Quantity, price, name, item ID, quote and SKU always come from the server.
                    getUserCartItemsResult.ForEach(x =>
                    {
                        // If several cached items share a SKU, the first one wins.
                        var productItem = ApiConstants.itemListCartList?.FirstOrDefault(i => x.sku == i.Sku);
                        if (productItem != null && !String.IsNullOrEmpty(productItem.Sku))
                        {
                            string skuImage = productItem?.Image;
                            string brand = productItem?.Brand;
                            var configurable = productItem?.SkuConfigurable;
                            var rightSize = productItem.rightSize;
                            var leftSize = productItem.leftSize;
                            // A new Item replaces the cached reference, so the cached entry itself
                            // is not changed.
                            productItem = new Models.Item()
                            {
                                Quantity = x.qty,
                                Price = x.price,
                            };
                            // Price is a unit price, so the shown amount is the line total.
                            // Example: price 12 and qty 3 give " 36.000 " with the local currency,
                            // or 12 * rate * 3 in dollars.
                            if (Services.Helper.CurrentCurrency == "Dollar")
                            {
                                productItem.PriceFormatted = String.Format(" {0:#.000} " + AppResources.Resources.CurrencyDollar, productItem.Price * Services.Helper.CurrentRate * productItem.Quantity);
                            }
                            else
                            {
                                productItem.PriceFormatted = String.Format(" {0:#.000} " + AppResources.Resources.Currency, productItem.Price * productItem.Quantity);
                            }
                            productItem.CartItemID = x.item_id;
                            productItem.Name = x.name;
                            productItem.quote_id = x.quote_id;
                            productItem.Image = skuImage;
                            productItem.Brand = brand;
                            productItem.Sku = x.sku;
                            // Only bundle lines get a description, built from the cached right and
                            // left sizes. A null size appears as empty text in the concatenation.
                            if(x.product_type=="bundle")               
                                {
                                productItem.Description = AppResources.Resources.RightEye + " " + rightSize + " , " + AppResources.Resources.LeftEye + " " + leftSize;
                            }

                        

                            productItem.SkuConfigurable = configurable;
                       
                            items.Add(productItem);


                        }
                      
                        else
                        {
                            // Lines with no cached match keep only server data, so they have no
                            // image, brand or description.
                            var item = new Models.Item()
                            {
                                Quantity = x.qty,
                                Price = x.price,
                            };
                            if (Services.Helper.CurrentCurrency == "Dollar")
                            {
                                item.PriceFormatted = String.Format(" {0:#.000} " + AppResources.Resources.CurrencyDollar, item.Price * Services.Helper.CurrentRate * item.Quantity);
                            }
                            else
                            {
                                item.PriceFormatted = String.Format(" {0:#.000} " + AppResources.Resources.Currency, item.Price * item.Quantity);
                            }
                            item.CartItemID = x.item_id;
                            item.Name = x.name;
                            item.quote_id = x.quote_id;
                            item.Sku = x.sku;
                            items.Add(item);
                        }

                    });
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                DisplayProgressPopup = false;

                // A new collection replaces the old one, so bindings receive a single property
                // change rather than one event per item.
                ListViewItems = new ObservableCollection<Models.Item>(items);
                // Only a non-empty list triggers the totals fetch. An empty list shows the empty
                // message, and IsControlsVisible stays false, hiding any earlier totals.
                if (ListViewItems.Count > 0)
                {
                    await UpdateCartTotal(null);

                }
                else
                {
                    EmptyItemsTitle = AppResources.Resources.YourCartIsEmpty;

                    IsBusy = false;
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
                Console.WriteLine(ex);
            }
            finally
            {
                DisplayProgressPopup = false;
            }
        }

        /// <summary>
        /// Uses totals already returned by a cart call or, when given null, fetches them; the guest
        /// path refreshes Global.GuestQuoteID first. If the fetch also yields null, nothing
        /// changes, so IsBusy and the hidden controls stay as they were. On success the count goes
        /// to GlobalResources, the local cache and Title, then each amount is formatted. The method
        /// ends by showing the controls and clearing the empty message.
        /// </summary>
        private async Task UpdateCartTotal(CartTotalRootObject cartTotalRootObject)
        {
            if (cartTotalRootObject == null)
            {
                if (_authenticationService.IsUserAuthenticated())
                {
                    cartTotalRootObject = await _catalogDataService.GetUserCartTotal(Global.UserProfile.UserToken, Constants.Global.AdminToken);
                }
                else
                {
                    Constants.Global.GuestQuoteID = await _catalogDataService.GetGuestQouteID(false);
                    cartTotalRootObject = await _catalogDataService.GetGuestCartTotal(Constants.Global.GuestQuoteID);

                }
            }

            if (cartTotalRootObject != null)
            {
                GlobalResources.Current.CartCount = cartTotalRootObject.items_qty;
                await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());

                UpdateCartTitle();


                // Totals use "#.00" (two decimals), while line prices use three. Example: a
                // subtotal of 25 gives "25.00 " plus the currency; in dollars with a rate of 0.5
                // it gives "12.50 ".
                if (Services.Helper.CurrentCurrency == "Dollar")
                {
                    SubTotal = String.Format("{0:#.00} ", cartTotalRootObject.subtotal * Services.Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                }
                else
                {
                    SubTotal = String.Format("{0:#.00} ", cartTotalRootObject.subtotal) + AppResources.Resources.Currency;
                }

                // When the discount is zero, its title and amount are cleared, so the discount row
                // empties on the next refresh.
                if (cartTotalRootObject.discount_amount != 0)
                {
                    CouponDiscountTitle = AppResources.Resources.Discount;
                    if (Services.Helper.CurrentCurrency == "Dollar")
                    {
                        CouponDiscount = String.Format("{0:#.00} ", cartTotalRootObject.discount_amount * Services.Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                    }
                    else
                    {
                        CouponDiscount = String.Format("{0:#.00} ", cartTotalRootObject.discount_amount) + AppResources.Resources.Currency;
                    }

                }
                else
                {
                    CouponDiscountTitle = "";
                    CouponDiscount = "";
                }
                // Unlike the discount, shipping and tax are written only when non-zero; a zero
                // leaves their previous text as it is.
                if (cartTotalRootObject.shipping_amount != 0)
                {
                    ShippingAmountTitle = AppResources.Resources.ShippingAmount;
                    if (Services.Helper.CurrentCurrency == "Dollar")
                    {
                        ShippingAmount = String.Format("{0:#.00} ", cartTotalRootObject.shipping_amount * Services.Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                    }
                    else
                    {
                        ShippingAmount = String.Format("{0:#.00} ", cartTotalRootObject.shipping_amount) + AppResources.Resources.Currency;
                    }
                }
                if (cartTotalRootObject.tax_amount != 0)
                {
                    TaxAmountTitle = AppResources.Resources.TaxAmountTitle;
                    if (Services.Helper.CurrentCurrency == "Dollar")
                    {
                        TaxAmount = String.Format("{0:#.00} ", cartTotalRootObject.tax_amount * Services.Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                    }
                    else
                    {
                        TaxAmount = String.Format("{0:#.00} ", cartTotalRootObject.tax_amount) + AppResources.Resources.Currency;
                    }
                }
                TotalTitle = AppResources.Resources.CartTotal;
                // The total uses base_grand_total and, in dollar mode, is converted by the same
                // rate as every other amount.
                if (Services.Helper.CurrentCurrency == "Dollar")
                {
                    Total = String.Format("{0:#.00} ", cartTotalRootObject.base_grand_total * Services.Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                }
                else
                {
                    Total = String.Format("{0:#.00} ", cartTotalRootObject.base_grand_total) + AppResources.Resources.Currency;
                }
                // These three lines are the only place the page leaves its loading state with data
                // shown.
                IsBusy = false;
                IsControlsVisible = true;
                EmptyItemsTitle = string.Empty;

  
               
            }
        }

        /// <summary>
        /// The title is the shared cart count as text, for example 3 gives "3". Callers update
        /// CartCount before calling this.
        /// </summary>
        public void UpdateCartTitle()
        {
            Title = GlobalResources.Current.CartCount.ToString();
         
      

        }

        public string Title { get { return _title; } set { _title = value; OnPropertyChanged("Title"); } }

        /// <summary>
        /// False during loading and for an empty cart. Only UpdateCartTotal sets it to true, after
        /// totals arrive.
        /// </summary>
        public bool IsControlsVisible { get { return _isControlsVisible; } set { _isControlsVisible = value; OnPropertyChanged("IsControlsVisible"); } }

        public string ShippingAmount
        {

            get { return _shippingAmount; }
            set
            {
                _shippingAmount = value;
                OnPropertyChanged("ShippingAmount");
            }
        }
        public string ShippingAmountTitle
        {

            get { return _shippingAmountTitle; }
            set
            {
                _shippingAmountTitle = value;
                OnPropertyChanged("ShippingAmountTitle");
            }
        }

        public string TotalTitle
        {

            get { return _totalTitle; }
            set
            {
                _totalTitle = value;
                OnPropertyChanged("TotalTitle");
            }
        }


        public string CouponDiscount { get { return _couponDiscount; } set { _couponDiscount = value; OnPropertyChanged("CouponDiscount"); } }
        public string CouponDiscountTitle { get { return _couponDiscountTitle; } set { _couponDiscountTitle = value; OnPropertyChanged("CouponDiscountTitle"); } }
        public string ItemsCount { get { return _itemsCount; } set { _itemsCount = value; OnPropertyChanged("ItemsCount"); } }
        public string SubTotal { get { return _subTotal; } set { _subTotal = value; OnPropertyChanged("SubTotal"); } }
        public string DeliveryCharge { get { return _deliveryCharge; } set { _deliveryCharge = value; OnPropertyChanged("DeliveryCharge"); } }
        public string Total { get { return _total; } set { _total = value; OnPropertyChanged("Total"); } }
        public double CouponValue { get { return _couponValue; } set { _couponValue = value; OnPropertyChanged("CouponValue"); } }
        /// <summary>
        /// Toggled by EditListCommand and reset to false by the constructor and by each LoadData.
        /// </summary>
        public bool EditCartVisible { get { return _editCartVisible; } set { _editCartVisible = value; OnPropertyChanged("EditCartVisible"); } }


        /// <summary>
        /// Unlike the other properties, this setter raises no change notification.
        /// </summary>
        public HomeViewModel homeViewModel { get { return _homeViewModel; } set { _homeViewModel = value; } }
        /// <summary>
        /// LoadData replaces the whole collection. The delete and clear commands remove from it in
        /// place, and the ObservableCollection reports each removal to the view.
        /// </summary>
        public ObservableCollection<Models.Item> ListViewItems { get { return _listViewItems; } set { _listViewItems = value; OnPropertyChanged("ListViewItems"); } }
        /// <summary>
        /// Name and Icon raise a notification only when the value actually changes.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    this.name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        /// <summary>
        /// Stores the value but raises no notification, so a bound view does not see later changes.
        /// </summary>
        public string SelectedIcon
        {
            get { return selectedIcon; }
            set
            {
                if (selectedIcon != value)
                {
                    this.selectedIcon = value;
                }
            }
        }
        public string Icon
        {
            get { return icon; }
            set
            {
                if (icon != value)
                {
                    this.icon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }
        string name;
        string selectedIcon;
        string icon;

        public string TaxAmountTitle
        {

            get { return _TaxAmountTitle; }
            set
            {
                _TaxAmountTitle = value;
                OnPropertyChanged("TaxAmountTitle");
            }

        }
        public string TaxAmount
        {

            get { return _TaxAmount; }
            set
            {
                _TaxAmount = value;
                OnPropertyChanged("TaxAmount");
            }

        }


        public bool IsSelectedMyAddressTab { get { return _isSelectedMyAddressTab; } set { _isSelectedMyAddressTab = value; OnPropertyChanged("IsSelectedMyAddressTab"); } }
        public bool IsSelectedNewAddressTab { get { return _isSelectedNewAddressTab; } set { _isSelectedNewAddressTab = value; OnPropertyChanged("IsSelectedNewAddressTab"); } }
        /// <summary>
        /// Set by InitializeAsync when the navigation data is a PaymentDetails. It notifies under
        /// the lowercase name, which bindings must match.
        /// </summary>
        public Models.PaymentDetails paymentDetails { get { return _paymentDetails; } set { _paymentDetails = value; OnPropertyChanged("paymentDetails"); } }
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; OnPropertyChanged("IsSelected"); } }
        /// <summary>
        /// Each of these bindable properties notifies on every set, even when the value is
        /// unchanged, unlike Name and Icon.
        /// </summary>
        public string FirstNameNew { get { return _firstNameNew; } set { _firstNameNew = value; OnPropertyChanged("FirstNameNew"); } }
        public string LastNameNew { get { return _lastNameNew; } set { _lastNameNew = value; OnPropertyChanged("LastNameNew"); } }
        public string MobileNumberNew { get { return _mobileNumberNew; } set { _mobileNumberNew = value; OnPropertyChanged("MobileNumberNew"); } }
        public string AddressNew { get { return _addressNew; } set { _addressNew = value; OnPropertyChanged("AddressNew"); } }
        public string BlockNew { get { return _blockNew; } set { _blockNew = value; OnPropertyChanged("BlockNew"); } }
        public string StreetNew { get { return _streetNew; } set { _streetNew = value; OnPropertyChanged("StreetNew"); } }
        public string BuildingNew { get { return _buildingNew; } set { _buildingNew = value; OnPropertyChanged("BuildingNew"); } }
        public string FlatNew { get { return _flatNew; } set { _flatNew = value; OnPropertyChanged("FlatNew"); } }
        public string FirstName { get { return _firstName; } set { _firstName = value; OnPropertyChanged("FirstName"); } }
        public string LastName { get { return _lastName; } set { _lastName = value; OnPropertyChanged("LastName"); } }
        public string UserName { get { return _userName; } set { _userName = value; OnPropertyChanged("UserName"); } }
        public string OldPassword { get { return _oldPassword; } set { _oldPassword = value; OnPropertyChanged("OldPassword"); } }
        public string Password { get { return _password; } set { _password = value; OnPropertyChanged("Password"); } }
        public string PasswordConfirm { get { return _passwordconfirm; } set { _passwordconfirm = value; OnPropertyChanged("PasswordConfirm"); } }
        public string Email { get { return _email; } set { _email = value; OnPropertyChanged("Email"); } }
        public string MobileNumber { get { return _mobileNumber; } set { _mobileNumber = value; OnPropertyChanged("MobileNumber"); } }
        public string Address { get { return _address; } set { _address = value; OnPropertyChanged("Address"); } }
        public string Block { get { return _block; } set { _block = value; OnPropertyChanged("Block"); } }
        public string Street { get { return _street; } set { _street = value; OnPropertyChanged("Street"); } }
        public string Flat { get { return _flat; } set { _flat = value; OnPropertyChanged("Flat"); } }
        public string Building { get { return _building; } set { _building = value; OnPropertyChanged("Building"); } }
        public string PhoneNumber { get { return _phoneNumber; } set { _phoneNumber = value; OnPropertyChanged("PhoneNumber"); } }
        public string Latitude { get { return _latitude; } set { _latitude = value; OnPropertyChanged("Latitude"); } }
        public string Longitude { get { return _longitude; } set { _longitude = value; OnPropertyChanged("Longitude"); } }
        public bool IsShippingMethodsDisplayed { get { return _isShippingMethodsDisplayed; } set { _isShippingMethodsDisplayed = value; OnPropertyChanged("IsShippingMethodsDisplayed"); } }

        public string CouponCode { get { return _couponCode; } set { _couponCode = value; OnPropertyChanged("CouponCode"); } }


    }
}
