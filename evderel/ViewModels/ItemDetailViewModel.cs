/*
 * Drives a product detail page. InitializeAsync takes either a full ItemDetails or a list Item
 * fetched by its Sku and builds SelectedItem from it. For a bundle it also fills sorted left-eye
 * and right-eye option lists. LeftSelected and RightSelected fetch the chosen option, record its
 * prescription, price and SKU for that eye on SelectedItem, and recompute the shown price.
 * OnAddToCartCommand then sends either a plain cart line or a bundle carrying both eye choices,
 * refreshes the global cart count and rewrites the cached cart list. Each load starts a
 * five-second gallery timer, and a counter field keeps only the newest timer running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Windows.Input;
using evderel.Services;
using evderel.Models;
using evderel.Utility;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.MagentoModels;
using evderel.ViewModels.Base;
using ItemDetails = evderel.Models.ItemDetails;
using evderel.AppResources;

namespace evderel.ViewModels
{
    /// <summary>
    /// MsgPopup*, DisplayProgressPopup, IsBusy and the _connectionService, _navigationService and
    /// _dialogService members are not declared in this class, so they come from ViewModelBase.
    /// Every property setter below raises OnPropertyChanged so that bound views refresh.
    /// </summary>
    public class ItemDetailViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;
        List<ItemDetails> itemDetilsList;
        private int rotatorSelectedIndex;
        /// <summary>
        /// Counts the calls to InitializeAsync. Each gallery timer captures the value current when
        /// it started and compares it on every tick.
        /// </summary>
        private int rotatorLoads;
        private bool _isBundleItem;
        private string _title;
        private Item _selectedItem;
        private Item _solutionItem;
        private bool _solutionPopupIsOpened;
        private bool _isConfigurableImagesVisible;
        private ObservableCollection<RotatorModel> configurableImages;
        /// <summary>
        /// Option lists for the two eyes, rebuilt by InitializeAsync only for bundle products. Each
        /// entry's Name is the display text, and its Code is the full SKU that LeftSelected or
        /// RightSelected later fetches.
        /// </summary>
        private ObservableCollection<ItemData> _leftEyeDataCollection;
        private ObservableCollection<ItemData> _rightEyeDataCollection;
        /// <summary>
        /// LeftSelected and RightSelected read these selections and do nothing while they are null.
        /// </summary>
        private ItemData _selectedLeftItemData;
        private ItemData _selectedRightItemData;

        public ObservableCollection<Item> CartList { get; private set; }

        public int RotatorSelectedIndex
        {
            get => rotatorSelectedIndex;
            set
            {
                rotatorSelectedIndex = value;
                OnPropertyChanged(nameof(RotatorSelectedIndex));
            }
        }

        /// <summary>
        /// Set to true after a bundle loads and to false after a simple product loads. Any other
        /// type leaves the previous value.
        /// </summary>
        public bool IsBundleItem
        {
            get => _isBundleItem;
            set
            {
                _isBundleItem = value;
                OnPropertyChanged(nameof(IsBundleItem));
            }
        }
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Replaced on each successful load of a bundle or simple product. LeftSelected and
        /// RightSelected then change this same instance in place, so the per-eye fields persist
        /// across selections until the next load.
        /// </summary>
        public Item SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
        public Item SolutionItem
        {
            get => _solutionItem;
            set
            {
                _solutionItem = value;
                OnPropertyChanged(nameof(SolutionItem));
            }
        }
        
        public bool SolutionPopupIsOpened
        {
            get => _solutionPopupIsOpened;
            set
            {
                _solutionPopupIsOpened = value;
                OnPropertyChanged(nameof(SolutionPopupIsOpened));
            }
        }
        public bool IsConfigurableImagesVisible
        {
            get => _isConfigurableImagesVisible;
            set
            {
                _isConfigurableImagesVisible = value;
                OnPropertyChanged(nameof(IsConfigurableImagesVisible));
            }
        }
        public ObservableCollection<RotatorModel> ConfigurableImages
        {
            get => configurableImages;
            set
            {
                configurableImages = value;
                OnPropertyChanged(nameof(ConfigurableImages));
            }
        }
        public ObservableCollection<ItemData> LeftEyeDataCollection
        {
            get => _leftEyeDataCollection;
            set
            {
                _leftEyeDataCollection = value;
                OnPropertyChanged(nameof(LeftEyeDataCollection));
            }
        }
        public ObservableCollection<ItemData> RightEyeDataCollection
        {
            get => _rightEyeDataCollection;
            set
            {
                _rightEyeDataCollection = value;
                OnPropertyChanged(nameof(RightEyeDataCollection));
            }
        }
        public ItemData SelectedLeftItemData
        {
            get => _selectedLeftItemData;
            set
            {
                _selectedLeftItemData = value;
                OnPropertyChanged(nameof(SelectedLeftItemData));
            }
        }
        public ItemData SelectedRightItemData
        {
            get => _selectedRightItemData;
            set
            {
                _selectedRightItemData = value;
                OnPropertyChanged(nameof(SelectedRightItemData));
            }
        }

        /// <summary>
        /// Each read of a command property builds a new Command, so every binding that reads it
        /// gets its own instance wrapping the same handler.
        /// </summary>
        public ICommand GoToCartTopBarCommand => new Command(OnGoToCartTopBarCommand);
        private async void OnGoToCartTopBarCommand()
        {
            await _navigationService.NavigateToAsync<CartViewModel>();
        }
        public ICommand SolutionCloseCommand => new Command(OnSolutionCloseCommand);
        private async void OnSolutionCloseCommand()
        {
            SolutionPopupIsOpened = false;
        }
        public ICommand SolutionAddToCartCommand => new Command(OnSolutionAddToCartCommand);
        /// <summary>
        /// Adds SolutionItem in the same way the simple path of OnAddToCartCommand does. The
        /// solution popup closes only on success; on a null response it stays open behind the
        /// warning.
        /// </summary>
        private async void OnSolutionAddToCartCommand()
        {
            DisplayProgressPopup = true;
            var saveCartResponse = await _catalogDataService.SaveCartItem(SolutionItem, OperationType.Add);
            if (saveCartResponse != null)
            {
                DisplayProgressPopup = false;
                // items_qty from the save response becomes the app-wide cart count, and
                // Global.IsCartUpdated is raised as a flag for code elsewhere to read.
                GlobalResources.Current.CartCount = saveCartResponse.items_qty;
                Global.IsCartUpdated = true;
                _dialogService.ShowToast(Resources.ProductAddedToCart);
                SolutionPopupIsOpened = false;
            }
            else
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.CantAddMoreItemsToCart;
                MsgPopupIsOpened = true;
            }
            
            DisplayProgressPopup = false;
        }
        public ICommand SolutionPlusCommand => new Command(OnSolutionPlusCommand);
        private async void OnSolutionPlusCommand()
        {
            // Quantity acts as the ceiling here: with Quantity 3 and a count of 2, one tap gives 3
            // and the next tap shows the warning instead.
            if (SolutionItem.Quantity > SolutionItem.QuantityToAddToCart)
            {
                SolutionItem.QuantityToAddToCart += 1;
            }
            else
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.CantAddMoreItemsToCart;
                MsgPopupIsOpened = true;
            }
        }
        public ICommand SolutionMinusCommand => new Command(OnSolutionMinusCommand);
        private async void OnSolutionMinusCommand()
        {
            // The count never goes below 1; a tap at 1 does nothing.
            if (SolutionItem.QuantityToAddToCart > 1)
            {
                SolutionItem.QuantityToAddToCart -= 1;
            }
        }
        public ICommand MinusCommand => new Command(OnMinusCommand);
        private async void OnMinusCommand()
        {
            if (SelectedItem.QuantityToAddToCart > 1)
            {
                SelectedItem.QuantityToAddToCart -= 1;
            }
        }
        public ICommand PlusCommand => new Command(OnPlusCommand);
        private async void OnPlusCommand()
        {
            // Unlike SolutionPlusCommand, there is no ceiling here. OnAddToCartCommand only
            // rejects Quantity 0 and otherwise relies on the response from SaveCartItem.
            SelectedItem.QuantityToAddToCart += 1;
        }
        public ICommand AddToCartCommand => new Command(OnAddToCartCommand);
        /// <summary>
        /// Positions copied from SelectedItem when a bundle loads; RightSelected advances
        /// rightIndex after each successful right-eye fetch.
        /// </summary>
        private int rightIndex = -1; int leftIndex = -1;

        public ItemDetailViewModel(
            IConnectionService connectionService,
            ISettingsService settingsService,
            INavigationService navigationService,
            IAuthenticationService authenticationService,
            ICatalogDataService catalogDataService, IDialogService dialogService) : base(connectionService, navigationService, dialogService)
        {
            // The page starts busy. InitializeAsync clears IsBusy after processing a product, but
            // leaves it set when it returns early for lack of a connection.
            IsBusy = true;
            IsConfigurableImagesVisible = false;
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
        }
        /// <summary>
        /// Any argument that is neither ItemDetails nor Item leaves details null, so only the
        /// clean-up steps, the IsBusy reset and the gallery timer run.
        /// </summary>
        public override async Task InitializeAsync(Object _itemDetails)
        {
            // Without a connection nothing is cleared and no timer starts, so an earlier product
            // stays on screen under the warning.
            if (!_connectionService.IsConnected)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
                return;
            }

            // SelectedItem is still null on the first load, so this access throws. The catch logs
            // the exception and lets the load continue.
            try
            {
                if (SelectedItem.ImageCollection?.Count > 0)
                {
                    Helper.ClearObservableCollection(SelectedItem.ImageCollection);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            if (ConfigurableImages?.Count > 0)
            {
                Helper.ClearObservableCollection(ConfigurableImages);
            }

            IsConfigurableImagesVisible = false;
            ItemDetails details = null;
            if (_itemDetails is ItemDetails itemDetails)
            {
                details = itemDetails;
                Title = itemDetails.name;
            }
            else if (_itemDetails is Item item)
            {
                // A list entry holds only summary data; the details are fetched by its Sku.
                details = await _catalogDataService.Item_GetBySku(item.Sku);
                // Title becomes null when the fetch returns nothing, and the product blocks below
                // are then skipped.
                Title = details?.name;
            }


            if (details != null)
            {
                // Only products with visibility 4 are loaded. A bundle or simple product with any
                // other visibility leaves SelectedItem and the eye lists as they were.
                if (details?.type_id == "bundle" && details?.visibility == 4)
                {
                    IsConfigurableImagesVisible = true;
                    SelectedItem = Helper.SetItemDetails(details);
                    rightIndex = SelectedItem.ProductLinksRightIndex;
                    leftIndex = SelectedItem.ProductLinksLeftIndex;
                    IsBusy = false;
                    LeftEyeDataCollection = new ObservableCollection<ItemData>();
                    SelectedItem.ProductLinksLeft.ForEach(x =>
                    {
                        // A SKU containing a space shows only its second space-separated word: "A
                        // B" shows "B", and so does "A B C". A SKU without a space shows in full,
                        // and Code keeps the full SKU for the later lookup.
                        string name = x.sku;
                        if (name.IndexOf(' ') != -1)
                        {
                            name = x.sku.Split(' ')?[1];
                        }

                        LeftEyeDataCollection.Add(new ItemData { Name = name, Code = x.sku });
                    });

                    // The list is then rebuilt in display order, with all minus entries first and
                    // all plus entries after them.
                    var listPlus = new List<ItemData>();
                    var listMinus = new List<ItemData>();
                    LeftEyeDataCollection?.ForEach(x =>
                    {
                        // Any name containing "+" goes to the plus list; everything else,
                        // including names without a sign, is treated as a minus power and is
                        // read as a number below; a name that is no number counts as 0.
                        if (x.Name.IndexOf("+", StringComparison.Ordinal) != -1)
                            listPlus.Add(x);
                        else
                            listMinus.Add(x);
                    });
                    // Plus entries are sorted as text, not as numbers.
                    listPlus = listPlus.OrderBy(x => x.Name).ToList();

                    // dName is filled through its out argument. Invariant culture expects a dot,
                    // so a comma decimal does not parse. Sorting in descending order puts values
                    // nearest zero first, with unparsed names at 0 ahead of every negative one:
                    // -3.00, -0.50, -1.25 become -0.50, -1.25, -3.00.
                    listMinus?.ForEach(x => { double.TryParse(x.Name, NumberStyles.Float, CultureInfo.InvariantCulture, out x.dName); });
                    listMinus = listMinus.OrderByDescending(x => x.dName).ToList();
                    // The collection bound a moment ago is emptied and refilled rather than
                    // replaced, so the view sees the new order through the collection's own change
                    // notifications.
                    Helper.ClearObservableCollection(LeftEyeDataCollection);
                    listMinus?.ForEach(x => { LeftEyeDataCollection.Add(x); });
                    listPlus?.ForEach(x => { LeftEyeDataCollection.Add(x); });

                    RightEyeDataCollection = new ObservableCollection<ItemData>();
                    SelectedItem.ProductLinksRight.ForEach(x =>
                    {
                        string name = x.sku;
                        if (name.IndexOf(' ') != -1)
                        {
                            name = x.sku.Split(' ')?[1];
                        }

                        RightEyeDataCollection.Add(new ItemData { Name = name, Code = x.sku});
                    });
                    listPlus = new List<ItemData>();
                    listMinus = new List<ItemData>();
                    // Uses the same plus and minus split as the left list.
                    RightEyeDataCollection?.ForEach(x =>
                    {
                        if (x.Name.IndexOf("+", StringComparison.Ordinal) != -1) listPlus.Add(x);
                        else listMinus.Add(x);
                    });
                    listPlus = listPlus.OrderBy(x => x.Name).ToList();
                    // Here the minus entries are sorted as text rather than by parsed value, so
                    // the order can differ from the left list. For -2.00 and -10.00 this gives
                    // -10.00, -2.00, while the left list gives -2.00, -10.00.
                    listMinus = listMinus.OrderBy(x => x.Name).ToList();
                    Helper.ClearObservableCollection(RightEyeDataCollection);
                    listMinus?.ForEach(x => { RightEyeDataCollection.Add(x); });
                    listPlus?.ForEach(x => { RightEyeDataCollection.Add(x); });
                    IsBundleItem = true;
                }
            }

            // Reached on every path after the connection check, so IsBusy ends false even when no
            // product was loaded.
            IsBusy = false;
            if (details != null)
            {
                // A simple product replaces SelectedItem and gets no eye lists. Eye collections
                // built for an earlier bundle are not cleared here.
                if (details?.type_id == "simple" && details?.visibility == 4)
                {
                    SelectedItem = Helper.SetItemDetails(details);
                    IsBundleItem = false;
                }
            }

            // Every five seconds the gallery advances one image and wraps at the end. With 3
            // images the index runs 0, 1, 2, 0. The timer ends once a newer call to InitializeAsync
            // has started its own, or once this page has left the navigation stack.
            var rotatorLoad = ++rotatorLoads;
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                // Returning false stops Device.StartTimer from calling again, and the true at the
                // end schedules the next tick.
                if (rotatorLoad != rotatorLoads || !Application.Current.MainPage.Navigation.NavigationStack.Any(p => p.BindingContext == this))
                {
                    return false;
                }

                if (SelectedItem?.ImageCollection?.Count > 0)
                {
                    // With no images the timer keeps ticking without moving the index. The index
                    // is not reset between loads, so a new product with fewer images brings it
                    // back into range on the next tick: index 4 with 3 images becomes (4 + 1) % 3
                    // = 2.
                    RotatorSelectedIndex = (RotatorSelectedIndex + 1) % SelectedItem.ImageCollection.Count;
                }

                return true;
            });
        }

        /// <summary>
        /// Adds SelectedItem to the cart according to its type: a simple item as one cart line, a
        /// bundle as one line carrying the chosen eye options. After that step the cart count is
        /// refreshed and the cached cart list rewritten, even after a failed save or for any other
        /// type. Only the early returns for stock or a missing eye skip this.
        /// </summary>
        private async void OnAddToCartCommand()
        {
            // Set only from a successful bundle response. On every other path it keeps this
            // initial value into the cart-list lookup below.
            string returnedSKU = "";
            if (SelectedItem.Type_id == "simple")
            {
                // Only Quantity 0 is treated as out of stock; any other value goes on to the save.
                if (SelectedItem.Quantity == 0)
                {
                    await ShowFailMsg(Resources.OutOfStock, false);
                    return;
                }

                DisplayProgressPopup = true;
                var saveCartResponse = await _catalogDataService.SaveCartItem(SelectedItem, OperationType.Add);
                if (saveCartResponse != null)
                {
                    DisplayProgressPopup = false;
                    GlobalResources.Current.CartCount = saveCartResponse.items_qty;
                    Global.IsCartUpdated = true;
                    _dialogService.ShowToast(Resources.ProductAddedToCart);
                }
                else
                {
                    DisplayProgressPopup = false;
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.CantAddMoreItemsToCart;
                    MsgPopupIsOpened = true;
                }
            }
            else if (SelectedItem.Type_id == "bundle")
            {
                // The right eye is checked before the left, so with neither chosen the right-eye
                // message shows.
                if (string.IsNullOrEmpty(SelectedItem.RightSku))
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.CannotAddProductSelectRightPres;
                    MsgPopupIsOpened = true;
                    return;
                }

                if (string.IsNullOrEmpty(SelectedItem.LeftSku))
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.CannotAddProductSelectLeftPres;
                    MsgPopupIsOpened = true;
                    return;
                }

                // When both eyes use the same SKU, one bundle option is sent instead of two.
                var same = SelectedItem.RightSku == SelectedItem.LeftSku;
                DisplayProgressPopup = true;
                var quoteID = "";
                // The bundle request needs a quote ID. A signed-in user's ID is fetched with the
                // user token on every add. A guest's ID is reused from Global.GuestQuoteID and
                // fetched and stored there only when that value is empty.
                if (_authenticationService.IsUserAuthenticated())
                {
                    quoteID = await _catalogDataService.GetUserQouteID(Global.UserProfile.UserToken);
                }
                else
                {
                    quoteID = Global.GuestQuoteID;
                    if (string.IsNullOrEmpty(quoteID))
                    {
                        Global.GuestQuoteID = await _catalogDataService.GetGuestQouteID(false);
                        quoteID = Global.GuestQuoteID;
                    }
                }

                List<BundleOption> bundle_options = null;
                // Both branches find the chosen link by SKU with SingleOrDefault, which throws
                // when more than one link has that SKU. A missing link yields null, which
                // Convert.ToInt32 turns into 0.
                if (same)
                {
                    // In the same-SKU case the option and its id come from the left links only.
                    // option_qty is always 1, and the quantity to add travels on the cart item
                    // instead.
                    bundle_options = new List<BundleOption>
                    {
                        new BundleOption
                        {
                            option_id = Convert.ToInt32(SelectedItem?.ProductLinksLeft?.SingleOrDefault(x => x.sku == SelectedItem.LeftSku)?.option_id),
                            option_qty = 1,
                            option_selections = new List<int>{Convert.ToInt32(SelectedItem?.ProductLinksLeft?.SingleOrDefault(x => x.sku == SelectedItem.LeftSku)?.id)}
                        },
                    };
                }
                else
                {
                    // The left option comes first, then the right one, each with option_qty 1.
                    bundle_options = new List<BundleOption>
                    {
                        new BundleOption
                        {
                            option_id = Convert.ToInt32(SelectedItem?.ProductLinksLeft?.SingleOrDefault(x => x.sku == SelectedItem.LeftSku)?.option_id),
                            option_qty = 1,
                            option_selections = new List<int>{Convert.ToInt32(SelectedItem?.ProductLinksLeft?.SingleOrDefault(x => x.sku == SelectedItem.LeftSku)?.id)}
                        },
                        new BundleOption
                        {
                            option_id = Convert.ToInt32(SelectedItem?.ProductLinksRight?.SingleOrDefault(x => x.sku == SelectedItem.RightSku)?.option_id),
                            option_qty = 1,
                            option_selections = new List<int>{Convert.ToInt32(SelectedItem?.ProductLinksRight?.SingleOrDefault(x => x.sku == SelectedItem.RightSku)?.id)}
                        },

                    };
                }

                // The cart line uses SkuOrg, not LeftSku or RightSku; the eye choices travel only
                // inside bundle_options.
                var cartBundle = new AddToCartBundle
                {
                    cartItem = new CartItem5
                    {
                        sku = SelectedItem.SkuOrg,
                        qty = SelectedItem.QuantityToAddToCart,
                        quote_id = quoteID,
                        product_option = new ProductOption { extension_attributes = new ExtensionAttributes5 { bundle_options = bundle_options } }
                    }
                };

                var saveCartResponse = await _catalogDataService.SaveCartBundleItem(cartBundle);

                if (saveCartResponse != null)
                {
                    DisplayProgressPopup = false;
                    // The SKU returned by the cart becomes the key of the cached cart-list entry
                    // below.
                    returnedSKU = saveCartResponse.sku;
                    Global.IsCartUpdated = true;
                    _dialogService.ShowToast(Resources.ProductAddedToCart);
                }
                else if(saveCartResponse == null)
                {
                    DisplayProgressPopup = false;
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    // Any null response shows this left-eye out-of-stock message.
                    MsgPopupMessage = Resources.CannotAddProductLeftOutofStock;
                    MsgPopupIsOpened = true;
                }

                DisplayProgressPopup = false;
            }

            // The cart count is read again from the server for the signed-in user or for the guest
            // quote. This overwrites the items_qty set on the simple path, and a null total leaves
            // the count unchanged.
            CartTotalRootObject cartqty = null;
            if (_authenticationService.IsUserAuthenticated())
                cartqty = await _catalogDataService.GetUserCartTotal(Global.UserProfile.UserToken, Global.AdminToken);
            else
                cartqty = await _catalogDataService.GetGuestCartTotal(Global.GuestQuoteID);
            if (cartqty != null)
            {
                GlobalResources.Current.CartCount = cartqty.items_qty;
            }

            // The cached cart list keeps one display entry per SKU key. A new key adds an entry
            // with the image and both prescriptions; an existing entry has those three fields
            // refreshed.
            var foundItem =
                ApiConstants.itemListCartList.FirstOrDefault(x => x.Sku == returnedSKU);
            if (foundItem == null)
            {
                Item newItem = new Item
                {
                    Sku = returnedSKU,
                    Image = SelectedItem.Image,
                    Brand = "",
                    rightSize = SelectedItem.RightPrescription,
                    leftSize = SelectedItem.LeftPrescription
                };
                ApiConstants.itemListCartList.Add(newItem);
            }
            else
            {
                foundItem.Image = SelectedItem.Image;
                foundItem.rightSize = SelectedItem.RightPrescription;
                foundItem.leftSize =
                    SelectedItem.LeftPrescription;
            }


            // Select runs only because ToList forces it. It sets every cached entry's Quantity to
            // the total cart count, not to that entry's own quantity.
            ApiConstants.itemListCartList?.Select(c =>
            {
                c.Quantity = GlobalResources.Current.CartCount;
                return c;
            })?.ToList();
            // The list is stored under the cart-list cache key and expires one year from now.
            await _catalogDataService.SetIntoCache(CacheNameConstants.AllItems_CartList, ApiConstants.itemListCartList, DateTimeOffset.Now.AddYears(1));
        }

        public ICommand ContinueShoppingCommand => new Command(OnContinueShoppingCommand);
        private async void OnContinueShoppingCommand()
        {
            await _navigationService.PopToAsync();
        }
        public ICommand CheckoutCommand => new Command(OnCheckoutCommand);
        /// <summary>
        /// Checkout always goes to the login page from here, whatever the current sign-in state.
        /// </summary>
        private async void OnCheckoutCommand()
        {
            await _navigationService.NavigateToAsync<LoginViewModel>();
        }
        public ICommand BackToShoppingCommand => new Command(OnBackToShoppingCommand);
        /// <summary>
        /// The home tab is selected before the stack is popped back to its root.
        /// </summary>
        private async void OnBackToShoppingCommand()
        {
            Helper.SelectHomeTabByIndex(MainTab.Home);
            await _navigationService.PopToRootAsync();
        }
        public ICommand ItemTappedCommandRelated => new Command<object>(OnItemTappedCommandRelated);
        /// <summary>
        /// Reloads this same view model with a tapped related item instead of pushing a new page.
        /// InitializeAsync fetches the item by Sku, replaces SelectedItem and starts a timer that
        /// retires the old one. A non-Item argument only toggles IsBusy.
        /// </summary>
        private async void OnItemTappedCommandRelated(object obj)
        {
            try
            {
                IsBusy = true;
                if (obj is Item item)
                {
                    await InitializeAsync(item);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
        public ICommand LeftSelectedCommand => new Command(LeftSelected);
        /// <summary>
        /// Fetches the chosen left-eye option and records it as the left eye on SelectedItem. A
        /// null result leaves SelectedItem untouched, a failed fetch is logged, and the progress
        /// popup closes in both cases.
        /// </summary>
        private async void LeftSelected()
        {
            if (SelectedLeftItemData != null)
            {
                try
                {
                    DisplayProgressPopup = true;
                    var sku = SelectedLeftItemData.Code;
                    ItemDetails itemDetails = await _catalogDataService.Item_GetBySku(sku);
                    if (itemDetails != null)
                    {
                        // SetItemDetailsForVirtualItem writes the option's data over SelectedItem.
                        // The bundle's Name is therefore saved first and restored, while the Name,
                        // Price and Sku the helper leaves are copied into the left-eye fields.
                        var name = SelectedItem.Name;
                        Helper.SetItemDetailsForVirtualItem(SelectedItem, itemDetails);
                        SelectedItem.LeftPrescription = SelectedItem.Name;
                        SelectedItem.Name = name;
                        SelectedItem.LeftPrice = SelectedItem.Price;
                        SelectedItem.LeftSku = SelectedItem.Sku;
                        // Equal SKUs on both eyes price a single unit; otherwise the two eye
                        // prices are added. In dollars the amount is multiplied by
                        // Helper.CurrentRate: right 10, left 15 and rate 0.5 give 12.5, shown as "
                        // 12.50 " followed by the dollar label. The #.00 format drops a leading
                        // zero, so 0.5 shows as ".50".
                        if (SelectedItem.RightSku == SelectedItem.LeftSku)
                        {
                            if (Helper.CurrentCurrency == "Dollar")
                                SelectedItem.PriceFormatted = string.Format(" {0:#.00} " + Resources.CurrencyDollar, SelectedItem.LeftPrice * Helper.CurrentRate);
                            else
                                SelectedItem.PriceFormatted = string.Format(" {0:#.00} " + Resources.Currency, SelectedItem.LeftPrice);
                        }
                        else if (Helper.CurrentCurrency == "Dollar")
                        {
                            SelectedItem.PriceFormatted = string.Format(" {0:#.00} " + Resources.CurrencyDollar, (SelectedItem.RightPrice + SelectedItem.LeftPrice) * Helper.CurrentRate);
                        }
                        else
                        {
                            SelectedItem.PriceFormatted = string.Format(" {0:#.00} " + Resources.Currency, SelectedItem.RightPrice + SelectedItem.LeftPrice);
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

                DisplayProgressPopup = false;
            }
        }
        public ICommand RightSelectedCommand => new Command(RightSelected);
        /// <summary>
        /// Mirrors LeftSelected for the right eye and uses RightPrice when both SKUs match. It also
        /// advances rightIndex after each successful fetch.
        /// </summary>
        private async void RightSelected()
        {
            if (SelectedRightItemData != null)
            {
                try
                {
                    DisplayProgressPopup = true;
                    var sku = SelectedRightItemData.Code;
                    ItemDetails itemDetails = await _catalogDataService.Item_GetBySku(sku);
                    if (itemDetails != null)
                    {
                        var name = SelectedItem.Name;
                        Helper.SetItemDetailsForVirtualItem(SelectedItem, itemDetails);
                        SelectedItem.RightPrescription = SelectedItem.Name;
                        SelectedItem.Name = name;
                        SelectedItem.RightPrice = SelectedItem.Price;
                        SelectedItem.RightSku = SelectedItem.Sku;
                        if (SelectedItem.RightSku == SelectedItem.LeftSku)
                        {
                            if (Helper.CurrentCurrency == "Dollar")
                                SelectedItem.PriceFormatted = string.Format(" {0:#.00} " + Resources.CurrencyDollar, SelectedItem.RightPrice * Helper.CurrentRate);
                            else
                                SelectedItem.PriceFormatted = string.Format(" {0:#.00} " + Resources.Currency, SelectedItem.RightPrice);
                        }
                        else if (Helper.CurrentCurrency == "Dollar")
                        {
                            SelectedItem.PriceFormatted = string.Format(" {0:#.00} " + Resources.CurrencyDollar, (SelectedItem.RightPrice + SelectedItem.LeftPrice) * Helper.CurrentRate);
                        }
                        else
                        {
                            SelectedItem.PriceFormatted = string.Format(" {0:#.00} " + Resources.Currency, SelectedItem.RightPrice + SelectedItem.LeftPrice);
                        }

                        rightIndex++;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

                DisplayProgressPopup = false;
            }
        }
    }
}
