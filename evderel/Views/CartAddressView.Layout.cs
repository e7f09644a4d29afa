/*
 * Builds the checkout page in code, binding each control to CartAddressViewModel properties and
 * commands, with guest-only and signed-in-only sections toggled by IsUserLoggedIn.
 */
using Xamarin.Forms;
using Telerik.XamarinForms.Primitives;
using evderel.ViewModels;
using evderel.Utility;
using evderel.Converters;
using evderel.Views.Shared;

namespace evderel.Views
{
    public partial class CartAddressView : ViewModels.Base.ContentPageBase
    {
        AbsoluteLayout rootLayout;
        StackLayout mainLayout;
        RadBorder Border;

        private void InitializeComponent()
        {
            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);
            this.SetBinding(TitleProperty, "Title");

            rootLayout = new AbsoluteLayout();
            mainLayout = new StackLayout();

            var loginLayout = new StackLayout();
            // The login and guest controls show for a guest only, the address list and the
            // add-address button for a signed-in user only; the address border shows for both.
            var reverse = new BooleanReverseConverter();
            loginLayout.SetBinding(VisualElement.IsVisibleProperty, "IsUserLoggedIn", converter: reverse);
            var loginButton = new Button { Text = AppResources.Resources.LoginHere };
            loginButton.SetBinding(Button.CommandProperty, "LoginOrCreateAccountCommand");
            loginLayout.Children.Add(loginButton);
            mainLayout.Children.Add(loginLayout);

            var guestLayout = new StackLayout();
            guestLayout.SetBinding(VisualElement.IsVisibleProperty, "IsUserLoggedIn", converter: reverse);
            var guestLabel = new Label { Text = AppResources.Resources.ShippingAddress };
            guestLabel.SetBinding(VisualElement.IsVisibleProperty, "IsUserLoggedIn", converter: reverse);
            var guestAddressButton = new Button { Text = AppResources.Resources.ViewEdit };
            guestAddressButton.SetBinding(VisualElement.IsVisibleProperty, "IsUserLoggedIn", converter: reverse);
            guestAddressButton.SetBinding(Button.CommandProperty, "GuestAddressCommand");
            guestLayout.Children.Add(guestLabel);
            guestLayout.Children.Add(guestAddressButton);
            mainLayout.Children.Add(guestLayout);

            var addressTitleLabel = new Label();
            addressTitleLabel.SetBinding(Label.TextProperty, "AddressLabel");
            mainLayout.Children.Add(addressTitleLabel);

            var addressDetailsLayout = new StackLayout();
            var fullNameLabel = new Label();
            fullNameLabel.SetBinding(Label.TextProperty, "SelectedAddress.fullname");
            var addressLineLabel = new Label();
            addressLineLabel.SetBinding(Label.TextProperty, "SelectedAddress.address");
            addressDetailsLayout.Children.Add(fullNameLabel);
            addressDetailsLayout.Children.Add(addressLineLabel);

            Border = new RadBorder();
            Border.Content = addressDetailsLayout;
            mainLayout.Children.Add(Border);

            var addressList = new AddressListCartView();
            addressList.SetBinding(VisualElement.IsVisibleProperty, "IsUserLoggedIn");
            mainLayout.Children.Add(addressList);

            var addNewAddressButton = new Button { Text = AppResources.Resources.AddNewAddress };
            addNewAddressButton.SetBinding(VisualElement.IsVisibleProperty, "IsUserLoggedIn");
            addNewAddressButton.SetBinding(Button.CommandProperty, "AddressAddNewCommand");
            mainLayout.Children.Add(addNewAddressButton);

            var shippingLayout = new StackLayout();
            shippingLayout.SetBinding(VisualElement.IsVisibleProperty, "IsShippingMethodsDisplayed");
            var shippingPicker = new Picker { Title = AppResources.Resources.SelectShippingMethod, ItemDisplayBinding = new Binding("Name") };
            shippingPicker.SetBinding(VisualElement.IsVisibleProperty, "IsShippingMethodsDisplayed");
            shippingPicker.SetBinding(Picker.ItemsSourceProperty, "ShippingMethodsCollection");
            shippingPicker.SetBinding(Picker.SelectedItemProperty, "SelectedShippingMethodItemData");
            shippingPicker.SelectedIndexChanged += (sender, e) =>
            {
                var viewModel = BindingContext as CartAddressViewModel;
                if (viewModel != null && viewModel.SelectShippingMethodIndexChangedCommand != null)
                {
                    viewModel.SelectShippingMethodIndexChangedCommand.Execute(null);
                }
            };
            shippingLayout.Children.Add(shippingPicker);
            mainLayout.Children.Add(shippingLayout);

            var optionsLayout = new StackLayout();
            optionsLayout.SetBinding(VisualElement.IsVisibleProperty, "IsControlsVisible");
            var optionsPicker = new Picker { Title = AppResources.Resources.PaymentMethod, ItemDisplayBinding = new Binding("Name") };
            optionsPicker.SetBinding(VisualElement.IsVisibleProperty, "IsControlsVisible");
            optionsPicker.SetBinding(Picker.ItemsSourceProperty, "OptionsCollection");
            optionsPicker.SetBinding(Picker.SelectedItemProperty, "SelectedItemData");
            optionsLayout.Children.Add(optionsPicker);
            mainLayout.Children.Add(optionsLayout);

            var couponLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            couponLayout.SetBinding(VisualElement.IsVisibleProperty, "IsControlsVisible");
            var couponEntry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand, Placeholder = AppResources.Resources.CodeHere };
            couponEntry.SetBinding(Entry.TextProperty, "CouponCode");
            var applyCouponButton = new Button { Text = AppResources.Resources.ApplyCoupon };
            applyCouponButton.SetBinding(Button.CommandProperty, "ApplyCouponCommand");
            couponLayout.Children.Add(couponEntry);
            couponLayout.Children.Add(applyCouponButton);
            mainLayout.Children.Add(couponLayout);

            var subTotalLabel = new Label();
            subTotalLabel.SetBinding(Label.TextProperty, "SubTotal");
            mainLayout.Children.Add(subTotalLabel);

            var couponDiscountTitleLabel = new Label();
            couponDiscountTitleLabel.SetBinding(Label.TextProperty, "CouponDiscountTitle");
            var couponDiscountLabel = new Label();
            couponDiscountLabel.SetBinding(Label.TextProperty, "CouponDiscount");
            mainLayout.Children.Add(couponDiscountTitleLabel);
            mainLayout.Children.Add(couponDiscountLabel);

            var shippingAmountTitleLabel = new Label();
            shippingAmountTitleLabel.SetBinding(Label.TextProperty, "ShippingAmountTitle");
            var shippingAmountLabel = new Label();
            shippingAmountLabel.SetBinding(Label.TextProperty, "ShippingAmount");
            mainLayout.Children.Add(shippingAmountTitleLabel);
            mainLayout.Children.Add(shippingAmountLabel);

            var totalTitleLabel = new Label();
            totalTitleLabel.SetBinding(Label.TextProperty, "TotalTitle");
            var totalLabel = new Label();
            totalLabel.SetBinding(Label.TextProperty, "Total");
            mainLayout.Children.Add(totalTitleLabel);
            mainLayout.Children.Add(totalLabel);

            var payButton = new Button();
            payButton.SetBinding(Button.TextProperty, new Binding("PayButtonText") { TargetNullValue = AppResources.Resources.PayMyBill });
            payButton.SetBinding(Button.CommandProperty, "ProceedToPaymentCommand");
            mainLayout.Children.Add(payButton);

            rootLayout.Children.Add(mainLayout, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(new _ControlsMainMessagePopup1());
            Content = rootLayout;
        }
    }
}
