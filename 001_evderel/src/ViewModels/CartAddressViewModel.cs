using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using Newtonsoft.Json;
using Acr.UserDialogs;
using evderel.Views;
using evderel.Resources.Localization;
using evderel.Models;
using evderel.Helpers;
using evderel.ViewModels.Base;
using evderel.Services;

namespace evderel.ViewModels
{
    /// <summary>
    /// View model for the checkout address step. Every property setter raises change notification
    /// by name, so a renamed property must also change its string or bound views stop updating.
    /// </summary>
    public class CartAddressViewModel : ViewModelBase
    {
        public ICommand ProceedWithPlacingOrderCommand { get; set; }

        public ICommand SelectShippingMethodIndexChangedCommand { get; set; }

        public ICommand LoginOrCreateAccountCommand { get; set; }

        public ICommand AddressAddNewCommand { get; set; }

        public ICommand GuestAddressCommand { get; set; }

        public ICommand ApplyCouponCommand { get; set; }

        public ICommand EditAddressCommand { get; set; }

        private bool _isUserLoggedIn;
        public bool IsUserLoggedIn
        {
            get { return _isUserLoggedIn; }
            set { _isUserLoggedIn = value; OnPropertyChanged("IsUserLoggedIn");  }
        }

        private bool _isShippingMethodsDisplayed;
        public bool IsShippingMethodsDisplayed
        {
            get { return _isShippingMethodsDisplayed; }
            set { _isShippingMethodsDisplayed = value; OnPropertyChanged("IsShippingMethodsDisplayed"); }
        }

        private ObservableCollection<ItemData> _shippingMethodsCollection;
        public ObservableCollection<ItemData> ShippingMethodsCollection
        {
            get { return _shippingMethodsCollection; }
            set { _shippingMethodsCollection = value; OnPropertyChanged("ShippingMethodsCollection"); }
        }

        private ItemData _selectedShippingMethodItemData;
        public ItemData SelectedShippingMethodItemData
        {
            get { return _selectedShippingMethodItemData; }
            set { _selectedShippingMethodItemData = value; OnPropertyChanged("SelectedShippingMethodItemData"); }
        }

        private bool _isControlsVisible;
        public bool IsControlsVisible
        {
            get { return _isControlsVisible; }
            set { _isControlsVisible = value; OnPropertyChanged("IsControlsVisible"); }
        }

        private ObservableCollection<ItemData> _optionsCollection;
        public ObservableCollection<ItemData> OptionsCollection
        {
            get { return _optionsCollection; }
            set { _optionsCollection = value; OnPropertyChanged("OptionsCollection"); }
        }

        private ItemData _selectedItemData;
        public ItemData SelectedItemData
        {
            get { return _selectedItemData; }
            set { _selectedItemData = value; OnPropertyChanged("SelectedItemData"); }
        }

        private bool _isCouponVisibility;
        public bool IsCouponVisibility
        {
            get { return _isCouponVisibility; }
            set { _isCouponVisibility = value; OnPropertyChanged("IsCouponVisibility"); }
        }

        private string _couponCode;
        public string CouponCode
        {
            get { return _couponCode; }
            set { _couponCode = value; OnPropertyChanged("CouponCode"); }
        }

        private string _subTotal;
        public string SubTotal
        {
            get { return _subTotal; }
            set { _subTotal = value; OnPropertyChanged("SubTotal"); }
        }

        private string _couponDiscountTitle;
        public string CouponDiscountTitle
        {
            get { return _couponDiscountTitle; }
            set { _couponDiscountTitle = value; OnPropertyChanged("CouponDiscountTitle"); }
        }

        private string _couponDiscount;
        public string CouponDiscount
        {
            get { return _couponDiscount; }
            set { _couponDiscount = value; OnPropertyChanged("CouponDiscount"); }
        }

        private string _shippingAmount;
        public string ShippingAmount
        {
            get { return _shippingAmount; }
            set { _shippingAmount = value; OnPropertyChanged("ShippingAmount"); }
        }

        private string _shippingAmountTitle;
        public string ShippingAmountTitle
        {
            get { return _shippingAmountTitle; }
            set { _shippingAmountTitle = value; OnPropertyChanged("ShippingAmountTitle"); }
        }

        private string _addressLabel;
        public string AddressLabel
        {
            get { return _addressLabel; }
            set { _addressLabel = value; OnPropertyChanged("AddressLabel"); }
        }

        private Address _selectedAddress;
        public Address SelectedAddress
        {
            get { return _selectedAddress; }
            set { _selectedAddress = value; OnPropertyChanged("SelectedAddress"); }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        private string _email;
        public string Email
        {
            get { return _email; }
            set { _email = value; OnPropertyChanged("Email"); }
        }

        public CartAddressViewModel()
        {
            Title = AppResources.cart_title_label;
            Name = AppResources.address;
            AddressLabel = AppResources.address;

            AddressAddNewCommand = new Command(AddresAddNewCommandExecute);
            GuestAddressCommand = new Command(GuestAddresCommandExecute);
            ProceedWithPlacingOrderCommand = new Command(ProceedWithPlacingOrderCommandExecute);
            LoginOrCreateAccountCommand = new Command(LoginOrCreateAccountCommandExecute);
            SelectShippingMethodIndexChangedCommand = new Command(SelectShippingMethodIndexChangedCommandExecute);
            ApplyCouponCommand = new Command(ApplyCouponCommandExecute);
            EditAddressCommand = new Command(EditAddressCommandExecute);

            HamburgerManager.SetHamburgerMenuItem(false, true, true, true);

            IsUserLoggedIn = SettingsManager.UserIsLogged;
        }

        async void ApplyCouponCommandExecute()
        {
            // The coupon is only accepted when the entered code matches the returned one ignoring
            // case. A null entry or a null lookup result both end in the invalid-coupon alert.
            string valid_coupon = await ConfigHelper.GetValidCoupon(CouponCode);
            // The subtotal is taken through its string form. Parsing uses the current culture, so
            // the discount base depends on how Subtotal_int formats.
            double cart_subtotal = double.Parse(Cart.Instance.Subtotal_int.ToString());
            double discount = 0;
            string discount_str = "";
            if (CouponCode != null && valid_coupon != null && CouponCode.ToLower() == valid_coupon.ToLower()) // Apply Coupon
            {
                // The dictionary must carry all three keys, or the coupon is treated as invalid
                // even though the code matched.
                Dictionary<string, string> dict_coupon = await ConfigHelper.GetCouponPercentage(valid_coupon);
                if (dict_coupon.ContainsKey("Code") && dict_coupon.ContainsKey("Description") && dict_coupon.ContainsKey("DiscountPercentage"))
                {
                    string coupon_code = dict_coupon["Code"];
                    string coupon_description = dict_coupon["Description"];
                    double coupon_percentage = double.Parse(dict_coupon["DiscountPercentage"]);
                    // The percentage is applied to the whole subtotal. For example, 15 percent of
                    // a subtotal of 200 gives a discount of 30.
                    discount = (coupon_percentage / 100) * cart_subtotal;
                    discount_str = coupon_percentage + "% " + AppResources.coupon_dicount;
                    CouponDiscountTitle = discount_str + "(" + coupon_description +")";
                    // The discount is formatted as currency with the shipping culture, so the
                    // amount matches the other money labels.
                    CouponDiscount = "- " + discount.ToString("C", Cart.Instance.Shipping.GetCultureInfo());
                }
                else
                {
                    // HideLoading runs before the alert so that any loading overlay still showing
                    // does not cover the message.
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.Alert(AppResources.coupon_invalid_coupon, AppResources.cart_title_label, AppResources.ok);
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert(AppResources.coupon_invalid_coupon, AppResources.cart_title_label, AppResources.ok);
            }
        }

        /// <summary>
        /// The add-new and guest commands both open the editor on a fresh, empty Address.
        /// </summary>
        async void AddresAddNewCommandExecute()
        {
            Models.Address address = new Models.Address();
            await PageNav.PushModal(new AddEditAddressView(address));
        }

        async void GuestAddresCommandExecute()
        {
            Models.Address address = new Models.Address();
            await PageNav.PushModal(new AddEditAddressView(address));
        }

        async void EditAddressCommandExecute()
        {
            // When the page is blocked, the command returns without opening the editor.
            bool is_block_page = AccessControlHelper.CheckPageAccessibility();
            if (is_block_page)
            {
                return;
            }
            // The cart's current address object is passed in, not a copy built here, so edits made
            // in the editor act on that instance.
            Address edit_address = Cart.Instance.Address;
            await PageNav.PushModal(new AddEditAddressView(edit_address));
        }

        async void ProceedWithPlacingOrderCommandExecute()
        {
            bool is_block_page = AccessControlHelper.CheckPageAccessibility();
            if (is_block_page)
            {
                return;
            }
            // A buyer who is not logged in is sent to the login view instead of payment.
            if (SettingsManager.UserIsLogged)
            {
                if (Cart.Instance.ValidShippingMethods.Count > 0)
                {
                    // A confirmation is asked for only when exactly one valid shipping method
                    // exists and it is risky. With several methods, the buyer goes straight to
                    // payment.
                    if (Cart.Instance.ValidShippingMethods.Count == 1)
                    {
                        if (Cart.Instance.ValidShippingMethods[0].value.IsRisky)
                        {
                            bool bool_proceed = await ConfigHelper.ProceedAlertQuestion(Cart.Instance.ValidShippingMethods[0].value.Description + AppResources.shipping_method_risky_order_required);
                            // If the buyer declines the risky-method question, the flow stays on
                            // this page.
                            if (bool_proceed)
                            {
                                await PageNav.PushModal(new CartPaymentView());
                            }
                        }
                        else
                        {
                            await PageNav.PushModal(new CartPaymentView());
                        }
                    }
                    else
                    {
                        await PageNav.PushModal(new CartPaymentView());
                    }
                }
                else
                {
                    // An empty list of valid shipping methods blocks payment and shows this alert.
                    UserDialogs.Instance.Alert(AppResources.no_shipping_method_available, AppResources.cart_title_label, AppResources.ok);
                }
            }
            else
            {
                await PageNav.PushModal(new LoginView());
            }
        }

        /// <summary>
        /// Runs on every picker index change, including changes made by bindings. Each check falls
        /// through silently unless the item holds a ShippingMethod that has an Amount.
        /// </summary>
        async void SelectShippingMethodIndexChangedCommandExecute()
        {
            if (SelectedShippingMethodItemData != null)
            {
                if (SelectedShippingMethodItemData.Value != null)
                {
                    if (SelectedShippingMethodItemData.Value is ShippingMethod)
                    {
                        ShippingMethod shipping_method = SelectedShippingMethodItemData.Value as ShippingMethod;
                        if (shipping_method.Amount != null)
                        {
                            UserDialogs.Instance.ShowLoading();
                            // The cart is updated with the chosen method before the labels change,
                            // so the shown amount follows the completed selection.
                            await Cart.Instance.ShippingMethodsSelect(shipping_method.Id);
                            UserDialogs.Instance.HideLoading();
                            // The coupon code is set to empty and then restored so that CouponCode
                            // raises change notification twice. This refreshes bindings even
                            // though the final value is unchanged.
                            string couponCode = CouponCode;
                            CouponCode = "";
                            CouponCode = couponCode;
                            // The restored coupon code is copied to the shipping object after the
                            // method change.
                            Cart.Instance.Shipping.CouponCode = CouponCode;
                            ShippingAmountTitle = shipping_method.Description;
                            ShippingAmount = "+ " + shipping_method.Amount_str;
                            UserDialogs.Instance.Toast(shipping_method.Description + AppResources.shipping_method_is_being_updated, null);
                        }
                    }
                }
            }
            else
            {
                // A null selection, for example after the picker is cleared, shows this alert.
                UserDialogs.Instance.Alert(AppResources.there_is_no_item_selected, null, AppResources.ok);
            }
        }

        async void LoginOrCreateAccountCommandExecute()
        {
            await PageNav.PushModal(new LoginView());
        }

    }
}
