/*
 * Drives the checkout screen for guests and signed-in users: it picks a shipping address, sends
 * billing and shipping addresses to the catalog data service, fills the shipping-method and
 * payment-method pickers from the replies, shows formatted cart totals and places the order.
 * LoadData chooses the address, runs BeginPaymentProcessGuest or BeginPaymentProcessUser (billing,
 * then shipping methods, then shipping address, whose reply lists the payment methods), and ends
 * with UpdateCartTotal. ProceedToPaymentCommand needs a SelectedAddress with a first name and a
 * SelectedItemData before it places the order. State passes between pages through static Global
 * fields such as GuestAddress, TempUserAddressId, TempUserPaymentEmail, FromBack and GuestQuoteID.
 */
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using evderel.MagentoModels;
using evderel.Constants;
using evderel.ViewModels.Base;
using Global = evderel.Constants.Global;
using System.Linq;
using evderel.Utility;
using evderel.Services;

namespace evderel.ViewModels
{
    /// <summary>
    /// Every bindable property raises OnPropertyChanged from its setter; Title and AddressLabel
    /// raise it only when the value differs, the rest on every assignment.
    /// </summary>
    internal class CartAddressViewModel : ViewModelBase
    {
        #region Commands
        /// <summary>
        /// Each command property returns a new Command on every read, so a binding keeps whichever
        /// instance it fetched.
        /// </summary>
        public ICommand ProceedToPaymentCommand => new Command(OnProceedToPaymentCommand);
        /// <summary>
        /// Places the order and routes it to a gateway. The order id comes back as a string from
        /// PaymentInformation for guests or PaymentInformation_User for signed-in users. "-1" stops
        /// with a stock message. Null or empty opens the result page with "Fail". Any other id
        /// clears the cart count and branches on the payment code: "knet" runs two KNet calls,
        /// "cashondelivery" opens the result page with "Success", and every other code uses the
        /// UPayment redirect.
        /// </summary>
        private async void OnProceedToPaymentCommand()
        {
            // The guest placeholder built in LoadData sets only fullname, so its firstname is null
            // and this check holds the user here until a real address is chosen.
            if (SelectedAddress == null || string.IsNullOrEmpty(SelectedAddress?.firstname))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning; //Exclamation
                MsgPopupMessage = AppResources.Resources.EnterYourAddress;
                MsgPopupIsOpened = true;
                return;
            }

            // SelectedItemData comes from the payment picker over OptionsCollection, which is
            // filled only by a billing and shipping round that returned payment methods.
            if (SelectedItemData == null)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning; //Exclamation
                MsgPopupMessage = AppResources.Resources.SelectPaymentMethod;
                MsgPopupIsOpened = true;
                return;
            }

            #region OnProceedToPaymentCommand
            DisplayProgressPopup = true;
            // The payment method code picks the branch after the order is placed; it is compared
            // against the literals "knet" and "cashondelivery".
            var paymentMethod = SelectedItemData?.Code;
            string orderId = "";

            if (!_authenticationService.IsUserAuthenticated())
            {
                #region Guest
                // The service answers with the order id as a string; "-1" marks products that
                // cannot be supplied in the requested quantity.
                orderId = await _catalogDataService.PaymentInformation(SelectedAddress, paymentMethod);
                if (orderId == "-1")
                {
                    string message = "Not all of your products are available in the requested quantity.";
                    // Helper.IsRtl swaps in the right-to-left language version of the same
                    // message.
                    if (Helper.IsRtl) message = "توجد بعض المنتجات غير متاحة بالكميات المحددة";
                    await ShowFailMsg(message, true);
                    return;
                }
                // Double quotes around the id are removed, so a reply of "57" with its quote marks
                // becomes the bare digits 57.
                orderId = orderId?.Replace("\"", "");
                #endregion Guest
            }
            else
            {
                #region User
                orderId = await _catalogDataService.PaymentInformation_User(SelectedAddress, paymentMethod);
                orderId = orderId?.Replace("\"", "");
                if (orderId == "-1")
                {
                    string message = "Not all of your products are available in the requested quantity.";
                    if (Helper.IsRtl) message = "توجد بعض المنتجات غير متاحة بالكميات المحددة";
                    await ShowFailMsg(message, true);
                    return;
                }
                orderId = orderId?.Replace("\"", "");
                #endregion User
            }
            // The payment branches below also hide the progress popup in their finally blocks,
            // whatever the outcome.
            DisplayProgressPopup = false;


            #region orderId
            // A null or empty id counts as a failed order: the cart count is still zeroed and
            // cached, then the result page opens with "Fail".
            if (string.IsNullOrEmpty(orderId))
            {
                DisplayProgressPopup = false;
                GlobalResources.Current.CartCount = 0;
                await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());
                await NavigationService.NavigateToAsync<CartPaymentSuccessViewModel>("Fail");
                return;
            }
            #endregion orderId
            else
            {
                // Once an order id exists, the cart count is zeroed and persisted through
                // SaveCartCountToLocalCache before any gateway runs, so a later gateway failure
                // still leaves the count at zero.
                GlobalResources.Current.CartCount = 0;
                await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());
                // The guest quote id is fetched again into Global.GuestQuoteID after the order is
                // placed; UpdateCartTotal also refreshes it before guest totals.
                Global.GuestQuoteID = await _catalogDataService.GetGuestQouteID(true);
                #region KNet
                if (paymentMethod == "knet")
                {
                    // Only a "success" status from PaymentRedirectKNet sets this flag; another
                    // status, a null reply or an exception leaves it false, and MakePaymentKNet is
                    // then never called.
                    var paymentRedirectStatus = false;

                    #region PaymentRedirectKNet
                    try
                    {
                        var returnedResult = await _catalogDataService.PaymentRedirectKNet();
                        // A null reply fails this comparison just as any status other than
                        // "success" does.
                        if (returnedResult?.status == "success")
                        {
                            paymentRedirectStatus = true;
                        }
                        else
                            await ShowFailMsg("fail redirect knet", false);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are written to the console and then passed to
                        // HandleException.
                        Console.WriteLine(ex);
                        HandleException(ex);
                    }
                    finally
                    {
                        // The finally block hides the progress popup on success, failure and
                        // exception alike.
                        DisplayProgressPopup = false;
                    }
                    #endregion PaymentRedirectKNet

                    if (paymentRedirectStatus)
                    {
                        #region MakePaymentKNet
                        try
                        {
                            // The progress popup is shown again because the previous finally block
                            // cleared it.
                            DisplayProgressPopup = true;
                            var makePaymentResponse = await _catalogDataService.MakePaymentKNet();
                            // Only a successful response opens the web form with the returned
                            // url; an unsuccessful or null one shows the failure message.
                            if (makePaymentResponse != null && makePaymentResponse.sucees)
                            {
                                // WebFormPaymentInfo carries the gateway type, the returned
                                // payment url and the placed order id to WebFormPaymentViewModel.
                                var webFormPaymentInfo = new WebFormPaymentInfo()
                                {
                                    PaymentType = PaymentType.KNet,
                                    PaymentUrl = makePaymentResponse.url,
                                    OrderId = orderId
                                };
                                DisplayProgressPopup = false;
                                await NavigationService.NavigateToAsync<WebFormPaymentViewModel>(webFormPaymentInfo);
                            }
                            else
                                await ShowFailMsg("fail make payment knet", false);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                            HandleException(ex);
                        }
                        finally
                        {
                            DisplayProgressPopup = false;
                        }
                        #endregion MakePaymentKNet
                    }
                }
                #endregion KNet
                #region CashOnDelivery
                else if (paymentMethod == "cashondelivery")
                {
                    // Cash on delivery needs no gateway call; the placed order goes straight to
                    // the result page with "Success".
                    DisplayProgressPopup = false;
                    await NavigationService.NavigateToAsync<CartPaymentSuccessViewModel>("Success");
                }
                #endregion CashOnDelivery
                #region Pay Tab
                else
                {
                    try
                    {
                        // Every code other than "knet" and "cashondelivery" goes through the
                        // UPayment redirect, whose paymentURL feeds the web form page.
                        var paymentRedirectResponse = await _catalogDataService.PaymentRedirectUPayment();
                        // A null reply counts as failure, as does any status other than "success".
                        if (paymentRedirectResponse?.status == "success")
                        {
                            var webFormPaymentInfo = new WebFormPaymentInfo()
                            {
                                PaymentType = PaymentType.UPayment,
                                PaymentUrl = paymentRedirectResponse.paymentURL,
                                OrderId = orderId
                            };
                            await NavigationService.NavigateToAsync<WebFormPaymentViewModel>(webFormPaymentInfo);
                        }
                        else
                            await ShowFailMsg("fail redirect upayment", false);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        HandleException(ex);
                    }
                    finally
                    {
                        DisplayProgressPopup = false;
                    }
                }
                #endregion PaymentUPayment
            }
            #endregion
        }

        public ICommand GoBackCommand => new Command(OnGoBackCommand);
        private async void OnGoBackCommand()
        {
            await NavigationService.PopToAsync();
        }

        public ICommand SelectCartAddressCommand => new Command<object>(OnSelectCartAddressCommand);
        /// <summary>
        /// Selects the address row passed in as an Item. Every row image is reset, the matching row
        /// is marked, the customer address with the same id becomes SelectedAddress with the
        /// profile email copied onto it, and BeginPaymentProcessUser reruns so the shipping and
        /// payment methods follow the new address.
        /// </summary>
        private async void OnSelectCartAddressCommand(object obj)
        {
            if (obj is Item item)
            {
                ListViewItems.ForEach((x) => x.Image = "icon_cart_address");
                // SingleOrDefault needs unique ids in ListViewItems and in the customer's
                // addresses; a duplicate id throws InvalidOperationException.
                var selectedItem = ListViewItems.SingleOrDefault(x => x.Id == item.Id);
                if (selectedItem != null)
                {
                    selectedItem.Image = "icon_cart_address_selected";
                    selectedItem.IsSelected = true;
                    SelectedAddress = customer?.addresses?.SingleOrDefault(n => n.id == item.Id);
                    // The profile email is copied onto the address before the billing and shipping
                    // calls that follow read SelectedAddress.
                    SelectedAddress.email = customer?.email;

                    // The progress popup covers the rerun round and is hidden when it finishes.
                    DisplayProgressPopup = true;
                    await BeginPaymentProcessUser();
                    DisplayProgressPopup = false;
                }
            }
        }


        public ICommand AddressDetailsCommand => new Command<Item>(OnAddressDetailsCommand);
        private async void OnAddressDetailsCommand(Item item)
        {
            // The edit page receives the address id as a string; AddressAddNewCommand and
            // GuestAddressCommand pass "-1" and "-2" to the same page instead of a real id.
            await NavigationService.NavigateToAsync<CartAddressEditViewModel>(item.Id.ToString());
        }


        public ICommand AddressAddNewCommand => new Command(OnAddressAddNewCommand);
        private async void OnAddressAddNewCommand()
        {
            await NavigationService.NavigateToAsync<CartAddressEditViewModel>("-1");
        }


        public ICommand AddressDeleteCommand => new Command<Item>(OnAddressDeleteCommand);
        /// <summary>
        /// Deletes an address by saving the profile without it. The profile is loaded again through
        /// LoadUserProfile rather than taken from the customer field, filtered, wrapped in a
        /// CustomerRootObject and sent with UpdateUserData. An "OK" status reloads the profile,
        /// shows a toast and runs LoadData; any other status shows the failure popup.
        /// </summary>
        private async void OnAddressDeleteCommand(Item item)
        {
            DisplayProgressPopup = true;
            var customer = await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);

            List<Address> addressList = new List<Address>();
            // Addresses are copied except the one whose id matches the item: ids 4, 7 and 9 with
            // item 7 leave 4 and 9. With a null profile nothing is assigned.
            customer?.addresses?.Where(y => y.id != item.Id).ForEach(x => addressList.Add(x));
            if (customer != null)
                customer.addresses = addressList;

            CustomerRootObject rootObject = new CustomerRootObject();
            // A custom_attributes list holding exactly one entry is emptied before the update;
            // lists of any other size are sent unchanged.
            if (customer?.custom_attributes?.Count == 1)
            {
                customer?.custom_attributes.Clear();
            }
            rootObject.customer = customer;
            var status = await _authenticationService.UpdateUserData(rootObject);
            if (status == "OK")
            {
                // The reloaded profile is not kept here; LoadData, called next, loads the profile
                // again and rebuilds the address rows.
                await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                DialogService.ShowToast(AppResources.Resources.DataUpdated);

                await LoadData();
                DisplayProgressPopup = false;
            }
            else
            {
                DisplayProgressPopup = false;

                MsgPopupIcone = FontAwesomeIcons.Warning; //Exclamation
                MsgPopupMessage = AppResources.Resources.FaildTryAgain;
                MsgPopupIsOpened = true;
            }
            DisplayProgressPopup = false;
        }

        public ICommand GuestAddressCommand => new Command<Item>(OnGuestAddressCommand);
        private async void OnGuestAddressCommand(Item item)
        {
            // The guest's address is edited on the shared edit page, with "-2" in place of an
            // address id.
            await NavigationService.NavigateToAsync<CartAddressEditViewModel>("-2");
        }


        public ICommand LoginOrCreateAccountCommand => new Command<Item>(OnLoginOrCreateAccountCommand);
        private async void OnLoginOrCreateAccountCommand(Item item)
        {
            await NavigationService.NavigateToAsync<LoginViewModel>("BackToCarAddress");
        }

        #region SelectShippingMethodIndexChanged
        public ICommand SelectShippingMethodIndexChangedCommand => new Command<Item>(SelectShippingMethodIndexChanged);
        /// <summary>
        /// The item argument is not read, and the view executes this command with null. Totals are
        /// fetched again, and IsControlsVisible is set to reveal the payment picker and coupon row
        /// that the payment-process methods hide when more than one shipping method is offered.
        /// </summary>
        private async void SelectShippingMethodIndexChanged(Item item)
        {
            DisplayProgressPopup = true;
            await UpdateCartTotal(null);
            DisplayProgressPopup = false;
            IsControlsVisible = true;
        }
        #endregion SelectShippingMethodIndexChanged

        #region ApplyCouponCommand
        public ICommand ApplyCouponCommand => new Command(OnApplyCouponCommand);
        /// <summary>
        /// An empty code only prompts for one. A guest is sent to the login page before any call. A
        /// signed-in user's code goes to AddUserCoupon with the user and admin tokens, and either
        /// result shows a popup.
        /// </summary>
        private async void OnApplyCouponCommand()
        {
            if (!string.IsNullOrEmpty(CouponCode))
            {
                if (!_authenticationService.IsUserAuthenticated())
                {
                    await NavigationService.NavigateToAsync<LoginViewModel>();
                    return;
                }

                DisplayProgressPopup = true;
                // The coupon is applied to the user's cart, and the totals are refetched so the
                // discount appears, or goes when a refused code has dropped an earlier coupon.
                if (await _catalogDataService.AddUserCoupon(Global.UserProfile.UserToken, Global.AdminToken, CouponCode))
                {
                    MsgPopupIcone = "\uf00c"; //Success
                    MsgPopupMessage = AppResources.Resources.CodeApplied;
                    MsgPopupIsOpened = true;

                    await UpdateCartTotal(null);
                }
                else
                {
                    MsgPopupIcone = "\uf00c"; //Success
                    MsgPopupMessage = AppResources.Resources.InValidCode;
                    MsgPopupIsOpened = true;
                    await UpdateCartTotal(null);
                }
                DisplayProgressPopup = false;
            }
            else
            {
                // Without a code, only the prompt popup appears; no service call or login redirect
                // happens.
                MsgPopupIcone = "\uf00c"; //Success
                MsgPopupMessage = AppResources.Resources.EnterCode;
                MsgPopupIsOpened = true;
            }
        }
        #endregion ApplyCouponCommand
        #endregion Commands

        /// <summary>
        /// Cart, billing, shipping, payment and totals calls go through this service; profile calls
        /// go through _authenticationService.
        /// </summary>
        private readonly ICatalogDataService _catalogDataService;
        bool bAllowLoadMore = true;
        #region variables
        bool bLastPage;
        readonly SearchList searchList = new SearchList();
        private Item itemMenuTimerElapsed;
        #endregion variables

        /// <summary>
        /// Decides between the guest and signed-in paths on each use through IsUserAuthenticated,
        /// and loads and saves the customer profile.
        /// </summary>
        private IAuthenticationService _authenticationService;

        /// <summary>
        /// Profile loaded by LoadData; its addresses feed ListViewItems, and
        /// OnSelectCartAddressCommand looks selections up in it. OnAddressDeleteCommand declares
        /// its own local copy instead.
        /// </summary>
        Customer customer;

        /// <summary>
        /// Payment methods returned with the shipping information and shown in the payment picker;
        /// rebuilt on each billing and shipping round.
        /// </summary>
        private ObservableCollection<ItemData> _optionsCollection;
        /// <summary>
        /// Shipping methods shown in the shipping picker; recreated on each round but filled only
        /// when more than one method comes back.
        /// </summary>
        private ObservableCollection<ItemData> _shippingMethodsCollection;

        private ItemData _selectedItemData;
        private ItemData _selectedShippingMethodItemData;
        private string _payButtonText;

        public ObservableCollection<ItemData> OptionsCollection
        {
            get => _optionsCollection;
            set { _optionsCollection = value; OnPropertyChanged("OptionsCollection"); }
        }
        public ObservableCollection<ItemData> ShippingMethodsCollection
        {
            get => _shippingMethodsCollection;
            set { _shippingMethodsCollection = value; OnPropertyChanged("ShippingMethodsCollection"); }
        }

        /// <summary>
        /// Setting a method also sets the pay button text: "cashondelivery" gives FinishOrder,
        /// while any other code or a null selection gives PayMyBill.
        /// </summary>
        public ItemData SelectedItemData
        {
            get => _selectedItemData;
            set
            {
                _selectedItemData = value;

                if (_selectedItemData?.Code == "cashondelivery")
                {
                    PayButtonText = AppResources.Resources.FinishOrder;
                }
                else
                {
                    PayButtonText = AppResources.Resources.PayMyBill;
                }

                OnPropertyChanged("SelectedItemData");
            }
        }
        public ItemData SelectedShippingMethodItemData
        {
            get => _selectedShippingMethodItemData;
            set
            {
                _selectedShippingMethodItemData = value;
                OnPropertyChanged("SelectedShippingMethodItemData");
            }
        }
        /// <summary>
        /// Null until a payment method is chosen; the view's binding falls back to PayMyBill for
        /// null.
        /// </summary>
        public string PayButtonText
        {
            get => _payButtonText;
            set
            {
                _payButtonText = value;
                OnPropertyChanged(nameof(PayButtonText));
            }
        }

        /// <summary>
        /// The totals are display strings already formatted and suffixed with a currency by
        /// UpdateCartTotal, not numbers.
        /// </summary>
        private string _total;
        private string _totalTitle = "";
        private string _shippingAmount;
        private string _shippingAmountTitle;
        private string _couponDiscountTitle;
        private string _couponDiscount;
        private string _subTotal;
        public string Total
        {
            get => _total; set
            {
                _total = value;
                OnPropertyChanged(nameof(Total));
            }
        }
        public string TotalTitle
        {
            get => _totalTitle; set
            {
                _totalTitle = value;
                OnPropertyChanged(nameof(TotalTitle));
            }
        }
        public string ShippingAmount
        {
            get => _shippingAmount; set
            {
                _shippingAmount = value;
                OnPropertyChanged(nameof(ShippingAmount));
            }
        }
        public string ShippingAmountTitle
        {
            get => _shippingAmountTitle; set
            {
                _shippingAmountTitle = value;
                OnPropertyChanged(nameof(ShippingAmountTitle));
            }
        }
        public string CouponDiscountTitle
        {
            get => _couponDiscountTitle; set
            {
                _couponDiscountTitle = value;
                OnPropertyChanged(nameof(CouponDiscountTitle));
            }
        }
        public string CouponDiscount
        {
            get => _couponDiscount; set
            {
                _couponDiscount = value;
                OnPropertyChanged(nameof(CouponDiscount));
            }
        }
        public string SubTotal
        {
            get => _subTotal; set
            {
                _subTotal = value;
                OnPropertyChanged(nameof(SubTotal));
            }
        }

        private bool _isControlsVisible;
        /// <summary>
        /// Controls the visibility of the payment picker and coupon row. It is false from
        /// construction until a single shipping method is found or the shipping selection changes.
        /// </summary>
        public bool IsControlsVisible
        {
            get => _isControlsVisible; set
            {
                _isControlsVisible = value;
                OnPropertyChanged(nameof(IsControlsVisible));
            }
        }

        private bool _isUserLoggedIn;
        /// <summary>
        /// True when LoadData takes the signed-in path; the view shows the guest sections on false
        /// and the address list and add button on true.
        /// </summary>
        public bool IsUserLoggedIn
        {
            get => _isUserLoggedIn; set
            {
                _isUserLoggedIn = value;
                OnPropertyChanged(nameof(IsUserLoggedIn));
            }
        }

        /// <summary>
        /// IsBusy starts true and the controls start hidden; a missing connection is reported by a
        /// dialog at construction, and construction continues.
        /// </summary>
        public CartAddressViewModel(IConnectionService connectionService, INavigationService navigationService,
            IAuthenticationService authenticationService, ICatalogDataService catalogDataService, IDialogService dialogService)
            : base(connectionService, navigationService, dialogService)
        {
            IsControlsVisible = false;
            IsBusy = true;

            _catalogDataService = catalogDataService;
            _authenticationService = authenticationService;

            if (!connectionService.IsConnected)
            {
                DialogService.ShowDialog(AppResources.Resources.CheckInternetConnection, "", AppResources.Resources.OK);
            }
        }

        /// <summary>
        /// Sets the title and keeps a PaymentDetails argument in paymentDetails. Any other argument
        /// is ignored, and no data is loaded here.
        /// </summary>
        public override async Task InitializeAsync(object data)
        {
            Title = AppResources.Resources.Payment.ToUpper();

            #region Param
            if (data is PaymentDetails)
            {
                paymentDetails = data as PaymentDetails;
            }
            #endregion
        }

        /// <summary>
        /// Loads the screen. A finished payment redirects home. Otherwise a guest gets a saved or
        /// placeholder address, and a signed-in user gets address rows with one selected. The
        /// billing and shipping round runs unless Global.FromBack is set, and totals are fetched
        /// last on every path.
        /// </summary>
        public async Task LoadData()
        {
            // Global.IsPaymentFinished is consumed here: it is cleared before the home tab is
            // selected and HomeViewModel is shown, so the redirect happens once per finished
            // payment.
            if (Global.IsPaymentFinished)
            {
                Global.IsPaymentFinished = false;
                Helper.SelectHomeTabByIndex(MainTab.Home);
                await NavigationService.NavigateToAsync<HomeViewModel>();
                return;
            }

            DisplayProgressPopup = true;
            // Each load starts from a blank address, so if no branch below assigns one, its empty
            // firstname makes ProceedToPaymentCommand refuse.
            SelectedAddress = new Address();

            if (!_authenticationService.IsUserAuthenticated())
            {
                IsUserLoggedIn = false;
                #region Guest

                #region Guest Address exist
                // A missing guest address, or the placeholder recognised by its fullname being the
                // EnterYourAddress text, gets a fresh placeholder in both Global.GuestAddress and
                // SelectedAddress, and no billing or shipping call runs.
                if (Global.GuestAddress == null || Global.GuestAddress?.fullname == AppResources.Resources.EnterYourAddress)
                {
                    AddressLabel = AppResources.Resources.ContinueAsGuest;
                    Global.GuestAddress = new Address()
                    {
                        fullname = AppResources.Resources.EnterYourAddress
                    };
                    
                    SelectedAddress = new Address()
                    {
                        fullname = AppResources.Resources.EnterYourAddress
                    };
                }
                #endregion Guest Address exist
                #region Guest Address Not exist
                else
                {
                    AddressLabel = AppResources.Resources.ContinueAsGuest;
                    // A real saved guest address becomes the selection and starts the guest
                    // billing and shipping round unless Global.FromBack is set.
                    SelectedAddress = Global.GuestAddress;

                    if (!Global.FromBack)
                    {
                        await BeginPaymentProcessGuest();
                    }
                }
                #endregion Guest Address Not exist

                #endregion Guest
            }
            else
            {
                #region User
                IsUserLoggedIn = true;

                #region Get Customer
                // The profile is fetched on a pool thread and waited for synchronously before the
                // rows are built.
                customer = Task.Run(() => _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken)).GetAwaiter().GetResult();
                #endregion Get Customer
                #region Users Address
                // Set once an address has been selected, so at most one row per load is marked and
                // the later branches stop firing.
                bool bFirstAddfressSelected = false;

                ListViewItems = new ObservableCollection<Item>();
                // Three rules pick the selected row, in order. A non-zero Global.TempUserAddressId
                // matching this address selects it and resets the id to 0. With the id at 0, the
                // first address is selected with the profile email. With the id at -1, the last
                // address is selected. For ids 3 and 8 and a TempUserAddressId of 8, row 3 stays
                // plain and row 8 is selected; if the id matches no address, no row is selected
                // and SelectedAddress stays blank.
                customer?.addresses.ForEach(x =>
                {
                    bool defaultShipping = false;
                    string shippingImgPath = "icon_cart_address";
                    if (Global.TempUserAddressId != 0 && Global.TempUserAddressId == x.id)
                    {
                        shippingImgPath = "icon_cart_address_selected";
                        SelectedAddress = customer?.addresses?.SingleOrDefault(n => n.id == Global.TempUserAddressId);
                        // A pending Global.TempUserPaymentEmail overrides the address email and is
                        // cleared, so it is used once.
                        if (!string.IsNullOrEmpty(Global.TempUserPaymentEmail))
                        {
                            if (SelectedAddress != null)
                                SelectedAddress.email = Global.TempUserPaymentEmail;
                            Global.TempUserPaymentEmail = string.Empty;
                        }
                        bFirstAddfressSelected = true;
                        defaultShipping = true;
                        Global.TempUserAddressId = 0;
                    }
                    else if (!bFirstAddfressSelected && Global.TempUserAddressId == 0)
                    {
                        bFirstAddfressSelected = true;
                        defaultShipping = true;
                        shippingImgPath = "icon_cart_address_selected";
                        SelectedAddress = customer?.addresses?.FirstOrDefault();
                        if (SelectedAddress != null)
                            SelectedAddress.email = customer?.email;
                    }
                    else if (!bFirstAddfressSelected && Global.TempUserAddressId == -1)
                    {
                        // The last address is recognised by count: with 3 addresses, the third
                        // pass sees 2 rows already added, and 2 + 1 equals 3.
                        if (ListViewItems?.Count + 1 == customer?.addresses?.Count)
                        {
                            bFirstAddfressSelected = true;
                            Global.TempUserAddressId = 0;
                            defaultShipping = true;
                            shippingImgPath = "icon_cart_address_selected";
                            SelectedAddress = customer?.addresses?.LastOrDefault();
                            if (!string.IsNullOrEmpty(Global.TempUserPaymentEmail))
                            {
                                if (SelectedAddress != null)
                                    SelectedAddress.email = Global.TempUserPaymentEmail;
                                Global.TempUserPaymentEmail = string.Empty;
                            }
                        }
                    }

                    // The region appears only for country_id "SA": country "SA", region "R" and
                    // city "C" give "SA , R , C", while country "KW" with city "C" gives "KW , C".
                    string descrip = $"{ x.country_id} , { (x.country_id != "SA" ? "" : x.region?.region + " , ")}{x.city}";
                    // Row ids equal the address ids, which the select, edit and delete commands
                    // rely on; ShortDescription uses only the first street line and the telephone.
                    ListViewItems.Add(new Item()
                    {
                        Id = x.id,
                        NameModified = x.prefix,
                        Name = $"{x.firstname} {x.lastname}",
                        Description = descrip,
                        ShortDescription = $"{ x.street?[0]} , { x.telephone}",
                        Image = shippingImgPath,
                        IsSelected = defaultShipping
                    });
                });
                #endregion Users Address

                // Global.GuestAddress mirrors the signed-in user's selection too, including a
                // blank address when none was chosen.
                Global.GuestAddress = SelectedAddress;
                if (!Global.FromBack)
                {
                    // With Global.FromBack set or no saved addresses, the billing and shipping
                    // round is skipped.
                    if (customer?.addresses.Count != 0)
                    {
                        #region Payment Shipping Init Start
                        await BeginPaymentProcessUser();
                        #endregion  Payment Shipping Init Start
                    }
                }

                // A signed-in user with no saved addresses only sees the enter-address popup; the
                // totals below are still fetched.
                if (customer?.addresses.Count == 0)
                {
                    DisplayProgressPopup = false;
                    MsgPopupIcone = FontAwesomeIcons.Warning; //Exclamation
                    MsgPopupMessage = AppResources.Resources.EnterYourAddress;
                    MsgPopupIsOpened = true;
                }
                #endregion  User
            }

            // Totals are refreshed at the end of every load on both paths, after the round above
            // may already have hidden the progress popup.
            DisplayProgressPopup = true;
            await UpdateCartTotal(null);
            DisplayProgressPopup = false;
        }

        /// <summary>
        /// Guest billing and shipping round. It sends the billing address, fetches the shipping
        /// methods and fills the picker, writes the first method's codes onto SelectedAddress,
        /// sends the shipping address and copies the payment methods it returns into
        /// OptionsCollection. Each address call is retried once when its first reply is empty, and
        /// an exception on the retry shows an error popup and ends the round.
        /// </summary>
        private async Task BeginPaymentProcessGuest()
        {
            #region Billing
            var returnedResult = await _catalogDataService.BillingAddress(SelectedAddress);
            if (string.IsNullOrEmpty(returnedResult))
            {
                try
                {
                    returnedResult = await _catalogDataService.BillingAddress(SelectedAddress);
                }
                catch (Exception)
                {
                    DisplayProgressPopup = false;
                    MsgPopupIcone = FontAwesomeIcons.Warning; //Exclamation
                    MsgPopupMessage = AppResources.Resources.BillingAddressError;
                    MsgPopupIsOpened = true;
                    return;
                }
            }

            // A billing reply still empty after the retry shows the error but does not stop the
            // round; the shipping steps still run.
            if (string.IsNullOrEmpty(returnedResult))
            {
                await ShowFailMsg(AppResources.Resources.BillingAddressError, false);
                DisplayProgressPopup = false;
            }
            #endregion Billing

            #region Shipping
            var shippingMethods = await _catalogDataService.GetShippingMethods_Guest();
            ShippingMethodsCollection = new ObservableCollection<ItemData>();
            // The number of shipping methods decides visibility. More than one fills the picker
            // and hides the payment controls until a shipping choice is made. Exactly one hides
            // the picker and shows the controls. An empty list only clears IsBusy, and a null
            // reply changes neither.
            if (shippingMethods != null && shippingMethods.Count > 1)
            {
                IsShippingMethodsDisplayed = true;
                IsControlsVisible = false;
                shippingMethods?.ForEach(x =>
                {
                    // A method without a carrier title is listed as " Best Way". Otherwise the
                    // carrier and method titles are joined, so "Flat Rate" and "Fixed" give "Flat
                    // Rate - Fixed", and Helper.TranslateShippingMethodTitle rewrites it for
                    // right-to-left.
                    string carrierTitle = string.IsNullOrEmpty(x.carrier_title) ? " Best Way" : x.carrier_title + " - " + x.method_title;
                    if (Helper.IsRtl)
                        carrierTitle = Helper.TranslateShippingMethodTitle(carrierTitle);
                    ShippingMethodsCollection.Add(new ItemData() { Code = x.carrier_code, Name = carrierTitle });
                });

                // The default selection is a new ItemData holding the first method's raw carrier
                // title and code.
                SelectedShippingMethodItemData = new ItemData() { Name = shippingMethods?.FirstOrDefault()?.carrier_title, Code = shippingMethods?.FirstOrDefault()?.carrier_code };
            }
            else if (shippingMethods != null && shippingMethods.Count == 1)
            {
                IsShippingMethodsDisplayed = false;
                IsControlsVisible = true;
                SelectedShippingMethodItemData = new ItemData() { Name = shippingMethods?.FirstOrDefault()?.carrier_title, Code = shippingMethods?.FirstOrDefault()?.carrier_code };
            }
            else if (shippingMethods != null)
            {
                IsBusy = false;
            }

            // The codes written onto the address are always those of the first returned method,
            // and they are null when the reply is null or empty.
            SelectedAddress.method_code = shippingMethods?.FirstOrDefault()?.method_code;
            SelectedAddress.carrier_code = shippingMethods?.FirstOrDefault()?.carrier_code;

            // The shipping call, made with the codes set above, returns the payment methods
            // offered for the address.
            var shippingInformationRootObject = await _catalogDataService.ShippingAddress(SelectedAddress);

            if (shippingInformationRootObject == null)
            {
                try
                {
                    shippingInformationRootObject = await _catalogDataService.ShippingAddress(SelectedAddress);
                }
                catch (Exception)
                {
                    DisplayProgressPopup = false;
                    MsgPopupIcone = FontAwesomeIcons.Warning; //Exclamation
                    MsgPopupMessage = AppResources.Resources.ShippingError;
                    MsgPopupIsOpened = true;
                    return;
                }

                // Only a null reply after the retry stops the round, with the no-shipping-method
                // message.
                if (shippingInformationRootObject == null)
                {
                    await ShowFailMsg(AppResources.Resources.NoShippingMethod, false);
                    DisplayProgressPopup = false;
                    return;
                }
            }
            #endregion Shipping

            // Payment methods are copied into PaymentMethodResult objects and then into ItemData
            // for the picker; a missing payment_methods list leaves OptionsCollection empty.
            List<PaymentMethodResult> paymentMethodResult = new List<PaymentMethodResult>();
            shippingInformationRootObject?.payment_methods?.ForEach(x => { paymentMethodResult.Add(new PaymentMethodResult() { code = x.code, title = x.title }); });

            OptionsCollection = new ObservableCollection<ItemData>();
            paymentMethodResult?.ForEach(x =>
            {
                OptionsCollection.Add(new ItemData() { Name = x.title, Code = x.code });
            });
        }


        #region CreatePayTabPage
        /// <summary>
        /// Builds gateway form data from the address and the current Total string. The currency is
        /// "USD" when Helper.CurrentCurrency is "Dollar" and "SAR" otherwise, and the message
        /// language follows Helper.IsRtl. billing_address joins the first street line, the city and
        /// country_id with spaces: street "S", city "C" and country "SA" give "S C SA".
        /// </summary>
        private PayTabPageData CreatePayTabPage(Address SelectedAddress, string order_id)
        {
            PayTabPageData payTabPageData = new PayTabPageData
            {
                merchant_email = "merchant@shop.example",
                secret_key = "YOUR_PAYTABS_SECRET_KEY",
                site_url = "http://shop.example",
                return_url = "http://shop.example/paytabsexpress/ipn/callback",
                title = "MR",
                cc_first_name = SelectedAddress?.firstname,
                cc_last_name = SelectedAddress?.lastname,
                cc_phone_number = SelectedAddress?.telephone,
                phone_number = SelectedAddress?.telephone,
                email = SelectedAddress?.email,
                products_per_title = "Products",
                unit_price = Total,
                quantity = "1",
                other_charges = "0.0",
                amount = Total,
                discount = "0",
                currency = Helper.CurrentCurrency == "Dollar" ? "USD" : "SAR",
                reference_no = order_id,
                ip_customer = "1.1.1.0",
                ip_merchant = "203.0.113.10",

                billing_address = SelectedAddress?.street?.FirstOrDefault() + " " + SelectedAddress?.city + " " + SelectedAddress?.country_id,
                city = SelectedAddress?.city,
                state = SelectedAddress?.country_id,
                postal_code = SelectedAddress?.postcode,
                country = "SAU",
                shipping_first_name = SelectedAddress?.firstname,
                shipping_last_name = SelectedAddress?.lastname,
                address_shipping = SelectedAddress?.street?.FirstOrDefault(),
                state_shipping = SelectedAddress?.country_id,
                city_shipping = SelectedAddress?.city,
                postal_code_shipping = SelectedAddress?.postcode,
                country_shipping = "SAU",
                msg_lang = Helper.IsRtl ? "Arabic" : "English",
                cms_with_version = "Magento 2.x"
            };
            return payTabPageData;
        }
        #endregion CreatePayTabPage

        #region HandleMyAddressPaymentProcess
        /// <summary>
        /// Signed-in counterpart of BeginPaymentProcessGuest, using the _User service calls. Here
        /// an empty shipping list leaves IsBusy untouched, and a null shipping reply after the
        /// retry does not stop the round. A missing payment_methods list shows the
        /// no-shipping-method message instead, and the progress popup is hidden at the end.
        /// </summary>
        private async Task BeginPaymentProcessUser()
        {
            #region Billing
            var returnedResult = await _catalogDataService.BillingAddress_User(SelectedAddress);
            if (string.IsNullOrEmpty(returnedResult))
            {
                try
                {
                    returnedResult = await _catalogDataService.BillingAddress_User(SelectedAddress);
                }
                catch (Exception)
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning; //Exclamation
                    MsgPopupMessage = AppResources.Resources.BillingAddressError;
                    MsgPopupIsOpened = true;
                    return;
                }
                // Progress is hidden here only when a retry was needed and did not throw.
                DisplayProgressPopup = false;
            }
            #endregion Billing

            #region Shipping
            // Shipping methods are fetched on a pool thread and waited for synchronously.
            var shippingMethods = Task.Run(() => _catalogDataService.GetShippingMethods_User()).GetAwaiter().GetResult();
            ShippingMethodsCollection = new ObservableCollection<ItemData>();
            if (shippingMethods != null && shippingMethods.Count > 1)
            {
                IsShippingMethodsDisplayed = true;
                IsControlsVisible = false;
                shippingMethods?.ForEach(x =>
                {
                    string carrierTitle = string.IsNullOrEmpty(x.carrier_title) ? " Best Way" : x.carrier_title + " - " + x.method_title;
                    if (Helper.IsRtl)
                        carrierTitle = Helper.TranslateShippingMethodTitle(carrierTitle);
                    ShippingMethodsCollection.Add(new ItemData() { Code = x.carrier_code, Name = carrierTitle });
                });

                SelectedShippingMethodItemData = new ItemData() { Name = shippingMethods?.FirstOrDefault()?.carrier_title, Code = shippingMethods?.FirstOrDefault()?.carrier_code };
            }
            else if (shippingMethods != null && shippingMethods.Count == 1)
            {
                IsShippingMethodsDisplayed = false;
                IsControlsVisible = true;
                SelectedShippingMethodItemData = new ItemData() { Name = shippingMethods?.FirstOrDefault()?.carrier_title, Code = shippingMethods?.FirstOrDefault()?.carrier_code };
            }

            SelectedAddress.method_code = shippingMethods?.FirstOrDefault()?.method_code;
            SelectedAddress.carrier_code = shippingMethods?.FirstOrDefault()?.carrier_code;

            var shippingInformationRootObject = await _catalogDataService.ShippingAddress_User(SelectedAddress);
            if (shippingInformationRootObject == null)
            {
                try
                {
                    shippingInformationRootObject = await _catalogDataService.ShippingAddress_User(SelectedAddress);
                }
                catch (Exception)
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning; //Exclamation
                    MsgPopupMessage = AppResources.Resources.ShippingError;
                    MsgPopupIsOpened = true;
                    return;
                }
                DisplayProgressPopup = false;
            }
            #endregion Shipping

            List<PaymentMethodResult> paymentMethodResult = new List<PaymentMethodResult>();
            shippingInformationRootObject?.payment_methods?.ForEach(x => { paymentMethodResult.Add(new PaymentMethodResult() { code = x.code, title = x.title }); });

            // A null payment_methods list shows the message but the round continues, leaving
            // OptionsCollection empty.
            if (shippingInformationRootObject?.payment_methods == null)
            {
                await ShowFailMsg(AppResources.Resources.NoShippingMethod, false);
                DisplayProgressPopup = false;
            }

            OptionsCollection = new ObservableCollection<ItemData>();
            paymentMethodResult?.ForEach(x =>
            {
                OptionsCollection.Add(new ItemData() { Name = x.title, Code = x.code });
            });

            DisplayProgressPopup = false;
        }
        #endregion HandleMyAddressPaymentProcess

        /// <summary>
        /// Fills the display totals from a CartTotalRootObject. A null argument, which every caller
        /// here passes, fetches the totals: with the user and admin tokens for a signed-in user, or
        /// for a guest after refreshing Global.GuestQuoteID. A failed fetch is logged and tried
        /// once more outside the try, so a second failure propagates to the caller. A null result
        /// leaves every total unchanged.
        /// </summary>
        private async Task UpdateCartTotal(CartTotalRootObject cartTotalRootObject)
        {
            if (cartTotalRootObject == null)
            {
                try
                {
                    if (_authenticationService.IsUserAuthenticated())
                    {
                        // Signed-in totals need both Global.UserProfile.UserToken and
                        // Global.AdminToken.
                        cartTotalRootObject = await _catalogDataService.GetUserCartTotal(Global.UserProfile.UserToken, Global.AdminToken);
                    }
                    else
                    {
                        // A guest's quote id is refreshed before every guest totals fetch.
                        Global.GuestQuoteID = await _catalogDataService.GetGuestQouteID(false);
                        cartTotalRootObject = await _catalogDataService.GetGuestCartTotal(Global.GuestQuoteID);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    if (_authenticationService.IsUserAuthenticated())
                    {
                        cartTotalRootObject = await _catalogDataService.GetUserCartTotal(Global.UserProfile.UserToken, Global.AdminToken);
                    }
                    else
                    {
                        Global.GuestQuoteID = await _catalogDataService.GetGuestQouteID(false);
                        cartTotalRootObject = await _catalogDataService.GetGuestCartTotal(Global.GuestQuoteID);
                    }
                }
            }

            if (cartTotalRootObject != null)
            {
                // items_qty becomes the shared cart count and is cached locally.
                GlobalResources.Current.CartCount = cartTotalRootObject.items_qty;
                await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());

                // Amounts are shown in the store currency, or in dollars after multiplying by
                // Helper.CurrentRate when Helper.CurrentCurrency is "Dollar". The "#.00" format
                // keeps two decimals and drops a leading zero: a subtotal of 12.5 shows "12.50 "
                // and a dollar value of 0.5 shows ".50 ", each followed by the currency text.
                if (Helper.CurrentCurrency == "Dollar")
                {
                    SubTotal = string.Format("{0:#.00} ", cartTotalRootObject.subtotal * Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                }
                else
                {
                    SubTotal = string.Format("{0:#.00} ", cartTotalRootObject.subtotal) + AppResources.Resources.Currency;
                }

                // A zero discount blanks both the title and the value, so the discount labels show
                // nothing.
                if (cartTotalRootObject.discount_amount != 0)
                {
                    CouponDiscountTitle = AppResources.Resources.Discount;

                    if (Helper.CurrentCurrency == "Dollar")
                    {
                        CouponDiscount = string.Format("{0:#.00} ", cartTotalRootObject.discount_amount * Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                    }
                    else
                    {
                        CouponDiscount = string.Format("{0:#.00} ", cartTotalRootObject.discount_amount) + AppResources.Resources.Currency;
                    }
                }
                else
                {
                    CouponDiscountTitle = "";
                    CouponDiscount = "";
                }

                // Unlike the discount, a zero shipping or tax amount leaves the earlier text in
                // place.
                if (cartTotalRootObject.shipping_amount != 0)
                {
                    ShippingAmountTitle = AppResources.Resources.ShippingAmount;
                    if (Helper.CurrentCurrency == "Dollar")
                    {
                        ShippingAmount = string.Format("{0:#.00} ", cartTotalRootObject.shipping_amount * Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                    }
                    else
                    {
                        ShippingAmount = string.Format("{0:#.00} ", cartTotalRootObject.shipping_amount) + AppResources.Resources.Currency;
                    }
                }

                if (cartTotalRootObject.tax_amount != 0)
                {
                    TaxAmountTitle = AppResources.Resources.TaxAmountTitle;
                    if (Helper.CurrentCurrency == "Dollar")
                    {
                        TaxAmount = string.Format("{0:#.00} ", cartTotalRootObject.tax_amount * Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                    }
                    else
                    {
                        TaxAmount = string.Format("{0:#.00} ", cartTotalRootObject.tax_amount) + AppResources.Resources.Currency;
                    }
                }

                // The total shown is base_grand_total, converted like the other amounts.
                TotalTitle = AppResources.Resources.CartTotal;
                if (Helper.CurrentCurrency == "Dollar")
                {
                    Total = string.Format("{0:#.00} ", cartTotalRootObject.base_grand_total * Helper.CurrentRate) + AppResources.Resources.CurrencyDollar;
                }
                else
                {
                    Total = string.Format("{0:#.00} ", cartTotalRootObject.base_grand_total) + AppResources.Resources.Currency;
                }
                // EmptyItemsTitle, an inherited property, is cleared once totals exist.
                EmptyItemsTitle = string.Empty;
            }
        }

        #region Properites
        private string title;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        private string _addressLabel;
        /// <summary>
        /// Set to ContinueAsGuest on the guest path; the signed-in path does not set it.
        /// </summary>
        public string AddressLabel
        {
            get => _addressLabel;
            set
            {
                if (_addressLabel != value)
                {
                    _addressLabel = value;
                    OnPropertyChanged(nameof(AddressLabel));
                }
            }
        }

        private Address _selectedAddress;
        /// <summary>
        /// The view binds SelectedAddress.fullname and SelectedAddress.address. The billing,
        /// shipping and order calls all send this object, and the payment-process methods write
        /// method_code and carrier_code onto it.
        /// </summary>
        public Address SelectedAddress
        {
            get
            {
                return _selectedAddress;
            }
            set
            {
                _selectedAddress = value;
                OnPropertyChanged(nameof(SelectedAddress));
            }
        }

        private string _TaxAmountTitle;
        /// <summary>
        /// Set by UpdateCartTotal only when the tax amount is non-zero.
        /// </summary>
        public string TaxAmountTitle
        {
            get => _TaxAmountTitle; set
            {
                _TaxAmountTitle = value;
                OnPropertyChanged(nameof(TaxAmountTitle));
            }
        }
        private string _TaxAmount;
        public string TaxAmount
        {
            get => _TaxAmount; set
            {
                _TaxAmount = value;
                OnPropertyChanged(nameof(TaxAmount));
            }
        }

        private bool _isSelectedMyAddressTab;
        public bool IsSelectedMyAddressTab
        {
            get => _isSelectedMyAddressTab;
            set
            {
                _isSelectedMyAddressTab = value;
                OnPropertyChanged(nameof(IsSelectedMyAddressTab));
            }
        }
        private bool _isSelectedNewAddressTab;
        public bool IsSelectedNewAddressTab
        {
            get => _isSelectedNewAddressTab;
            set
            {
                _isSelectedNewAddressTab = value;
                OnPropertyChanged(nameof(IsSelectedNewAddressTab));
            }
        }
        private PaymentDetails _paymentDetails;
        /// <summary>
        /// Set by InitializeAsync when the navigation argument is a PaymentDetails.
        /// </summary>
        public PaymentDetails paymentDetails
        {
            get => _paymentDetails;
            set
            {
                _paymentDetails = value;
                OnPropertyChanged(nameof(paymentDetails));
            }
        }
        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        private string _firstNameNew;
        public string FirstNameNew
        {
            get => _firstNameNew;
            set
            {
                _firstNameNew = value;
                OnPropertyChanged(nameof(FirstNameNew));
            }
        }
        private string _lastNameNew;
        public string LastNameNew
        {
            get => _lastNameNew;
            set
            {
                _lastNameNew = value;
                OnPropertyChanged(nameof(LastNameNew));
            }
        }
        private string _mobileNumberNew;
        public string MobileNumberNew
        {
            get => _mobileNumberNew;
            set
            {
                _mobileNumberNew = value;
                OnPropertyChanged(nameof(MobileNumberNew));
            }
        }
        private string _addressNew;
        public string AddressNew
        {
            get => _addressNew;
            set
            {
                _addressNew = value;
                OnPropertyChanged(nameof(AddressNew));
            }
        }
        private string _blockNew;
        public string BlockNew
        {
            get => _blockNew;
            set
            {
                _blockNew = value;
                OnPropertyChanged(nameof(BlockNew));
            }
        }
        private string _streetNew;
        public string StreetNew
        {
            get => _streetNew;
            set
            {
                _streetNew = value;
                OnPropertyChanged(nameof(StreetNew));
            }
        }
        private string _buildingNew;
        public string BuildingNew
        {
            get => _buildingNew;
            set
            {
                _buildingNew = value;
                OnPropertyChanged(nameof(BuildingNew));
            }
        }
        private string _flatNew;
        public string FlatNew
        {
            get => _flatNew;
            set
            {
                _flatNew = value;
                OnPropertyChanged(nameof(FlatNew));
            }
        }
        private string _firstName;
        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }
        private string _lastName;
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }
        private string _userName;
        public string UserName
        {
            get => _userName;
            set
            {
                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }
        private string _oldPassword;
        public string OldPassword
        {
            get => _oldPassword;
            set
            {
                _oldPassword = value;
                OnPropertyChanged(nameof(OldPassword));
            }
        }
        private string _password;
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        private string _passwordconfirm;
        public string PasswordConfirm
        {
            get => _passwordconfirm;
            set
            {
                _passwordconfirm = value;
                OnPropertyChanged(nameof(PasswordConfirm));
            }
        }
        private string _email;
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        private string _mobileNumber;
        public string MobileNumber
        {
            get => _mobileNumber;
            set
            {
                _mobileNumber = value;
                OnPropertyChanged(nameof(MobileNumber));
            }
        }
        private string _address;
        public string Address
        {
            get => _address;
            set
            {
                _address = value;
                OnPropertyChanged(nameof(Address));
            }
        }
        private string _block;
        public string Block
        {
            get => _block;
            set
            {
                _block = value;
                OnPropertyChanged(nameof(Block));
            }
        }
        private string _street;
        public string Street
        {
            get => _street;
            set
            {
                _street = value;
                OnPropertyChanged(nameof(Street));
            }
        }
        private string _flat;
        public string Flat
        {
            get => _flat;
            set
            {
                _flat = value;
                OnPropertyChanged(nameof(Flat));
            }
        }
        private string _building;
        public string Building
        {
            get => _building;
            set
            {
                _building = value;
                OnPropertyChanged(nameof(Building));
            }
        }
        private string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                _phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }
        private string _latitude;
        public string Latitude
        {
            get => _latitude; set
            {
                _latitude = value;
                OnPropertyChanged(nameof(Latitude));
            }
        }

        private string _longitude;
        public string Longitude
        {
            get => _longitude; set
            {
                _longitude = value;
                OnPropertyChanged(nameof(Longitude));
            }
        }

        private bool _isShippingMethodsDisplayed;
        /// <summary>
        /// True only when more than one shipping method came back; it shows the shipping picker.
        /// </summary>
        public bool IsShippingMethodsDisplayed
        {
            get => _isShippingMethodsDisplayed; set
            {
                _isShippingMethodsDisplayed = value;
                OnPropertyChanged(nameof(IsShippingMethodsDisplayed));
            }
        }

        private string _couponCode;
        /// <summary>
        /// Bound to the coupon entry and sent by ApplyCouponCommand when not empty.
        /// </summary>
        public string CouponCode
        {
            get => _couponCode; set
            {
                _couponCode = value;
                OnPropertyChanged(nameof(CouponCode));
            }
        }
        #endregion Properites
    }
}
