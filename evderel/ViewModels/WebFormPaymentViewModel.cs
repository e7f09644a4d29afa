/*
 * Runs a payment in a web view. It takes the payment details on initialization, exposes the
 * gateway address for the view to load, and watches the web view's navigation events to tell when
 * the gateway is done. Navigating events hide the page controls as soon as a result address is
 * requested. Navigated events decide the outcome: for KNet by asking the catalog service for the
 * order's status history, for UPayment by reading the address. Either outcome empties the cached
 * cart, resets the cart count and opens the result page with "Success" or "Fail".
 */
using evderel.AppResources;
using evderel.Constants;
using evderel.ViewModels.Base;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using evderel.Utility;
using evderel.Models;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Services.Data;
using evderel.Services.General;
using evderel.Utility;
using evderel.ViewModels.Base;

namespace evderel.ViewModels
{
    class WebFormPaymentViewModel : ViewModelBase
    {
        /// <summary>
        /// Used both to read the order status and to overwrite the cached cart.
        /// </summary>
        readonly Contracts.Services.Data.ICatalogDataService _catalogDataService;
        bool bLastPage = false;
        bool bAllowLoadMore = true;
        SearchList searchList = new SearchList();
        private Models.Item itemMenuTimerElapsed;
        private IAuthenticationService _authenticationService;
        private PayTabPageResult payTabPageResult;

        /// <summary>
        /// Each read of the property builds a new Command; this one just pops back through the
        /// navigation service.
        /// </summary>
        public ICommand ProccedToPaymentCommand => new Command(OnProccedToPaymentCommand);

        async void OnProccedToPaymentCommand()
        {
            await NavigationService.PopToAsync();
        }
        /// <summary>
        /// Going back from the bar opens the result page with "Fail", without the cart clearing
        /// that FailedPayment does.
        /// </summary>
        public ICommand NavBarBackCommand => new Command(OnNavBarBackCommand);

        async void OnNavBarBackCommand()
        {
            await NavigationService.NavigateToAsync<CartPaymentSuccessViewModel>("Fail");
        }
       
        public WebFormPaymentViewModel(IConnectionService connectionService, INavigationService navigationService, IAuthenticationService authenticationService,
  ICatalogDataService catalogDataService, IDialogService dialogService)
   : base(connectionService, navigationService, dialogService)
        {
            // The progress display stays on until the first Navigated event turns it off.
            DisplayProgressPopup = true;
            IsControlsVisible = true;
            _catalogDataService = catalogDataService;
            _authenticationService = authenticationService;
            // Connection is checked once here; being offline only opens the warning popup and
            // stops nothing else in this constructor.
            if (!ConnectionService.IsConnected)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
            }
        }
        
        WebFormPaymentInfo webFormPaymentInfo;
        /// <summary>
        /// Sets the global finished flag first, even when the data is missing or the address is
        /// empty. Data that isn't a WebFormPaymentInfo leaves the previous info in place, which is
        /// null on first use.
        /// </summary>
        public override async Task InitializeAsync(object data)
        {
            Constants.Global.IsPaymentFinished = true;
            if (data != null && data is WebFormPaymentInfo)
            {
                webFormPaymentInfo = (WebFormPaymentInfo)data;
            }
            // Only KNet, Visa, MasterCard and UPayment load a page; with null info or any other
            // type, Url stays unset and no message is shown.
            if (webFormPaymentInfo?.PaymentType == PaymentType.KNet || webFormPaymentInfo?.PaymentType == PaymentType.Visa || webFormPaymentInfo?.PaymentType == PaymentType.MasterCard || webFormPaymentInfo?.PaymentType == PaymentType.UPayment)
            {
                if (string.IsNullOrEmpty(webFormPaymentInfo.PaymentUrl))
                {
                    // An empty address leaves nothing to load, so the failure message is shown
                    // instead of a page.
                    await ShowFailMsg(Resources.PaymentFailed, false);
                }
                else
                {
                    Url = webFormPaymentInfo.PaymentUrl;
                }
            }
        }

        /// <summary>
        /// Clears the cart in memory and in the cache before leaving, and rewrites the cache entry
        /// with an expiry one year from now.
        /// </summary>
        public async Task SucceedPayment()
        {
            ApiConstants.itemListCartList = new List<Models.Item>();
            await _catalogDataService.SetIntoCache(CacheNameConstants.AllItems_CartList, ApiConstants.itemListCartList, DateTimeOffset.Now.AddYears(1));
            GlobalResources.Current.CartCount = 0;
            await NavigationService.NavigateToAsync<CartPaymentSuccessViewModel>("Success");
        }
        
        /// <summary>
        /// Same cart clearing as SucceedPayment; only the argument passed to the result page
        /// differs.
        /// </summary>
        public async Task FailedPayment()
        {
            ApiConstants.itemListCartList = new List<Models.Item>();
            await _catalogDataService.SetIntoCache(CacheNameConstants.AllItems_CartList, ApiConstants.itemListCartList, DateTimeOffset.Now.AddYears(1));
            GlobalResources.Current.CartCount = 0;
            await NavigationService.NavigateToAsync<CartPaymentSuccessViewModel>("Fail");
        }


        private bool _isControlsVisible;
        /// <summary>
        /// Hidden once the gateway starts returning a result.
        /// </summary>
        public bool IsControlsVisible
        {
            get { return _isControlsVisible; }
            set
            {
                _isControlsVisible = value;
                OnPropertyChanged("IsControlsVisible");
            }
        }
        string _url;
        public string Url
        {
            get { return _url; }
            set
            {
                _url = value;
                OnPropertyChanged("Url");
            }
        }
        string _borwserConent;
        public string BorwserConent
        {
            get { return _borwserConent; }
            set
            {
                _borwserConent = value; OnPropertyChanged("BorwserConent");
            }
        }
        
        /// <summary>
        /// Handler for the web view's navigated event; it runs after each page load.
        /// </summary>
        public ICommand NavigatedCommand => new Command<WebNavigatedEventArgs>(Navigated);

        async void Navigated(WebNavigatedEventArgs e)
        {
            // Any finished load ends the progress display. The KNet lookup starts when the loaded
            // address contains the success path; with a null address the null-conditional chain
            // yields null, which is not -1, so only the payment type decides.
            DisplayProgressPopup = false;

            //For Knet                
            if (e?.Url?.ToLower()?.IndexOf("default/knet/payment/success".ToLower()) != -1 && webFormPaymentInfo?.PaymentType == PaymentType.KNet)
            {
                IsControlsVisible = false;
                try
                {
                    DisplayProgressPopup = true;
                    // The outcome comes from the order's status history, not from reaching the
                    // success page.
                    var resPaymentStatus = await _catalogDataService.GetOrderStatus(webFormPaymentInfo.OrderId.ToString());
                    // A null response leaves the page where it is, with neither success nor
                    // failure navigation.
                    if (resPaymentStatus != null)
                    {
                        // Entries are checked in order and each matching comment overwrites the
                        // flag, so the last match wins: "Result: NOT CAPTURED" then "Result:
                        // CAPTURED" gives success, the reverse gives failure, and no match gives
                        // failure. Both texts are lowercased, so case doesn't matter. The CAPTURED
                        // test can't match a NOT CAPTURED comment, because the text after "Result:
                        // " differs. The lambda never awaits, so the loop finishes before the flag
                        // is read.
                        bool bPayemntStstus = false;
                        resPaymentStatus?.status_histories?.ForEach(async x =>
                        {
                            if (x?.comment != null && (x?.comment?.ToLower()?.IndexOf("Result: NOT CAPTURED".ToLower(), StringComparison.Ordinal) != -1))
                            {
                                bPayemntStstus = false;

                            }

                            if (x?.comment != null && (x?.comment?.ToLower()?.IndexOf("Result: CAPTURED".ToLower(), StringComparison.Ordinal) != -1))
                            {
                                bPayemntStstus = true;
                            }
                        });
                        if (bPayemntStstus)
                        {
                            await SucceedPayment();
                        }
                        else
                        {
                            await FailedPayment();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from the lookup or the navigation are logged and passed to the base
                    // handler; the finally hides the progress either way.
                    Console.WriteLine(ex);
                    HandleException(ex);
                }
                finally
                {
                    DisplayProgressPopup = false;
                }
            }

            // Writes the lowercased address of every load to the console.
            System.Console.Write(e?.Url?.ToLower());

            // UPayment reports in the address: a response path with Result=CAPTURED, matched
            // without regard to case, is success, and any load of the cart page is failure. A
            // response without CAPTURED that isn't the cart page does nothing. Both branches need
            // the UPayment type, so they never fire for KNet.
            if (e?.Url?.ToLower()?.IndexOf("default/upayments/payment/response".ToLower()) != -1 && e?.Url?.ToLower()?.IndexOf("Result=CAPTURED".ToLower()) != -1 && webFormPaymentInfo?.PaymentType == PaymentType.UPayment)
            {
                IsControlsVisible = false;
                await SucceedPayment();
            }
            else if (e?.Url?.ToLower()?.IndexOf("default/checkout/cart/".ToLower()) != -1 && webFormPaymentInfo?.PaymentType == PaymentType.UPayment)
            {
                IsControlsVisible = false;
                await FailedPayment();
            }
        }

        /// <summary>
        /// Runs before each web-view navigation; it only hides controls and never cancels the
        /// navigation.
        /// </summary>
        public ICommand NavigatingCommand => new Command<WebNavigatingEventArgs>(Navigating);

        async void Navigating(WebNavigatingEventArgs e)
        {
            // For KNet, controls are hidden when heading to the success page, and the return skips
            // the UPayment checks.
            if (e?.Url?.ToLower()?.IndexOf("default/knet/payment/success".ToLower()) != -1)
            {
                if (webFormPaymentInfo?.PaymentType == PaymentType.KNet)
                {
                    IsControlsVisible = false;
                    return;
                }
            }

            // For UPayment, heading to either the response page or the cart page hides the
            // controls before the result is known.
            if (e?.Url?.ToLower()?.IndexOf("default/upayments/payment/response".ToLower()) != -1 || e?.Url?.ToLower()?.IndexOf("default/checkout/cart/".ToLower()) != -1)
            {
                if (webFormPaymentInfo?.PaymentType == PaymentType.UPayment)
                {
                    IsControlsVisible = false;
                }
            }
        }
    }
}
