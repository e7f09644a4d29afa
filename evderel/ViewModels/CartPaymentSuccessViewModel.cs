/*
 * Shows the order result after payment and brings the cart count up to date. InitializeAsync turns
 * a "Success" or "Fail" string into a message and an image. It then fetches the cart total from
 * the user or guest cart, stores items_qty in the shared GlobalResources count and the local
 * cache, and finally sets Global.IsPaymentFinished. The constructor only stores services and
 * checks connectivity. The continue command selects the home tab and then navigates home.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.MagentoModels;
using evderel.Utility;
using evderel.ViewModels.Base;
using Xamarin.Forms;

namespace evderel.ViewModels
{
    class CartPaymentSuccessViewModel : ViewModelBase
    {
        private readonly ICatalogDataService _catalogDataService;
        private IAuthenticationService _authenticationService;
        private string _message;
        private string _image;
        /// <summary>
        /// Each read of the property builds a new Command wrapping the same handler.
        /// </summary>
        public ICommand ContinueShoppingCommand { get { return new Command(OnContinueShoppingCommand); } }
        private async void OnContinueShoppingCommand()
        {
            Services.Helper.SelectHomeTabByIndex(MainTab.Home);
            await NavigationService.NavigateToAsync<HomeViewModel>();

        }

        public CartPaymentSuccessViewModel(IConnectionService connectionService, INavigationService navigationService,
            IAuthenticationService authenticationService, ICatalogDataService catalogDataService, IDialogService dialogService)
            : base(connectionService, navigationService,dialogService)
        {
            _catalogDataService = catalogDataService;
            _authenticationService = authenticationService;
            // When offline, the popup fields from ViewModelBase are set so the page shows a
            // warning. The services are already stored above, so InitializeAsync still has what it
            // needs if it runs later.
            if (!connectionService.IsConnected)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
              
             
                return;
            }
        }
        public override async Task InitializeAsync(object data)
        {
            // A non-string argument skips everything, including the cart refresh and
            // IsPaymentFinished. A string other than "Success" or "Fail" leaves Message and Image
            // unset but still refreshes the cart.
            if(data is string)
            {
                if ((string)data == "Success")
                {
                    Message = AppResources.Resources.OrderSucceeded;
                    Image = "success_image";
                }
                else if ((string)data == "Fail")
                {
                    Message = AppResources.Resources.OrderFailed;
                    Image = "fail_image";
                }

                DisplayProgressPopup = true;
                // The refresh runs on a pool thread and is awaited, so the page stays responsive
                // while the progress popup shows; the flag is cleared and IsPaymentFinished set
                // only after the cart count is saved.
                await Task.Run(async () =>
                {
                    CartTotalRootObject cartTotalRootObject = null;

                    // Logged-in users read their cart total with their token. Guests first fetch
                    // the guest quote ID, which is stored in Global.GuestQuoteID, and then read
                    // that quote's total.
                    if (_authenticationService.IsUserAuthenticated())
                    {
                        cartTotalRootObject = await _catalogDataService.GetUserCartTotal(Global.UserProfile.UserToken, Constants.Global.AdminToken);
                    }
                    else
                    {
                        Constants.Global.GuestQuoteID = await _catalogDataService.GetGuestQouteID(false);
                        cartTotalRootObject = await _catalogDataService.GetGuestCartTotal(Constants.Global.GuestQuoteID);
                    }
                    // A null total keeps the previous CartCount, and that count is still written
                    // to the local cache below.
                    if (cartTotalRootObject != null)
                    {
                        GlobalResources.Current.CartCount = cartTotalRootObject.items_qty;
                    }
                    var updatedItems = ApiConstants.itemListCartList?.Select(c =>
                    {
                        c.Quantity = GlobalResources.Current.CartCount;
                      
                        return c;
                    })?.ToList();
                    await _catalogDataService.SaveCartCountToLocalCache(GlobalResources.Current.CartCount.ToString());
                });
                DisplayProgressPopup = false;
                Global.IsPaymentFinished = true;
      
            }
           

        }
        public string Message { get { return _message; } set { _message = value; OnPropertyChanged("Message"); } }

        public string Image { get { return _image; } set { _image = value; OnPropertyChanged("Image"); } }
    }
}
