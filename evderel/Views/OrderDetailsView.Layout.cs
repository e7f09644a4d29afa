/*
 * Builds the order details page in code: an absolute root holds a full-size stack with a three-row
 * grid (a 60-unit navigation bar, scrolling content, an auto row). Progress and message popups are
 * added after it, so they sit on top. Labels show either translated text or values bound to
 * view-model paths such as MyAddress.email and Total.
 */
using evderel.Extensions;
using evderel.Utility;
using evderel.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views {
    public partial class OrderDetailsView : ViewModels.Base.ContentPageBase {
        AbsoluteLayout rootLayout;
        StackLayout mainLayout;

        private void InitializeComponent() {
            rootLayout = new AbsoluteLayout {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainLayout = new StackLayout();
            rootLayout.StyleId = "rootLayout";
            mainLayout.StyleId = "mainLayout";

            this.SetValue(ViewModelLocator.AutoWireViewModelProperty, true);

            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0d, 0d, 1d, 1d));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);

            var pageGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var navigationGrid = new Grid();
            Grid.SetRow(navigationGrid, 0);
            var navigationBar = new _ControlsNavigationBar();
            navigationBar.SetBinding(_ControlsNavigationBar.TitleProperty, "Title");
            navigationBar.SetValue(_ControlsNavigationBar.BackButtonIsVisibleProperty, true);
            navigationBar.SetValue(_ControlsNavigationBar.TitleIsVisibleProperty, true);
            navigationBar.SetValue(_ControlsNavigationBar.LogoIsVisibleProperty, false);
            navigationBar.SetValue(_ControlsNavigationBar.SearchIsVisibleProperty, true);
            navigationBar.SetValue(_ControlsNavigationBar.CartIsVisibleProperty, true);
            navigationGrid.Children.Add(navigationBar);
            pageGrid.Children.Add(navigationGrid);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            var mainPanel = new Grid { Margin = new Thickness(10d, 10d, 10d, 10d) };
            mainPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var contentStack = new StackLayout();
            Grid.SetRow(contentStack, 1);

            var orderHistoryList = new OrderHistoryListView { HeightRequest = 120d };
            contentStack.Children.Add(orderHistoryList);

            var productsListTitle = new Label {
                Text = Translate("ProductsList"),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 5d, 0d, -5d),
                Style = FindResource<Style>("RegisterTextStyleBig"),
                TextColor = FindResource<Color>("BrownColor")
            };
            contentStack.Children.Add(productsListTitle);

            var productsList = new ProductsListView { HeightRequest = 200d };
            contentStack.Children.Add(productsList);

            var shippingAddressTitle = new Label {
                Text = Translate("ShippingAddress"),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 5d, 0d, 5d),
                Style = FindResource<Style>("RegisterTextStyleBig"),
                TextColor = FindResource<Color>("BrownColor")
            };
            contentStack.Children.Add(shippingAddressTitle);

            var addressStack = new StackLayout {
                BackgroundColor = Color.White,
                Padding = new Thickness(5d)
            };

            var _shippingAddressLabel = new Label {
                Text = Translate("ShippingAddress"),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 5d, 0d, 0d),
                Style = FindResource<Style>("RegularStyle"),
                FontSize = FindResource<double>("FontSizeSmall"),
                TextColor = FindResource<Color>("BrownColor")
            };
            addressStack.Children.Add(_shippingAddressLabel);

            var _shippingAddressName = new Label { VerticalOptions = LayoutOptions.Center };
            _shippingAddressName.SetBinding(Label.TextProperty, "MyAddress.fullname");
            _shippingAddressName.FontSize = FindResource<double>("FontSizeSmall");
            _shippingAddressName.Style = FindResource<Style>("RegularStyle");
            addressStack.Children.Add(_shippingAddressName);

            var _shippingAddressEmail = new Label { VerticalOptions = LayoutOptions.Center };
            _shippingAddressEmail.SetBinding(Label.TextProperty, "MyAddress.email");
            _shippingAddressEmail.FontSize = FindResource<double>("FontSizeSmall");
            _shippingAddressEmail.Style = FindResource<Style>("RegularStyle");
            addressStack.Children.Add(_shippingAddressEmail);

            var _shippingAddressText = new Label { VerticalOptions = LayoutOptions.Center };
            _shippingAddressText.SetBinding(Label.TextProperty, "MyAddress.address");
            _shippingAddressText.FontSize = FindResource<double>("FontSizeSmall");
            _shippingAddressText.Style = FindResource<Style>("RegularStyle");
            addressStack.Children.Add(_shippingAddressText);

            var _shippingAddressPhoneNumber = new Label { VerticalOptions = LayoutOptions.Center };
            _shippingAddressPhoneNumber.SetBinding(Label.TextProperty, "MyAddress.telephone");
            _shippingAddressPhoneNumber.FontSize = FindResource<double>("FontSizeSmall");
            _shippingAddressPhoneNumber.Style = FindResource<Style>("RegularStyle");
            addressStack.Children.Add(_shippingAddressPhoneNumber);

            contentStack.Children.Add(addressStack);

            var paymentStack = CreateRowStack();

            var _paymentMethodTitle = new Label {
                Text = Translate("PaymentMethod"),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 5d, 0d, 0d),
                Style = FindResource<Style>("RegularStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = FindResource<double>("FontSizeSmall"),
                TextColor = FindResource<Color>("BrownColor")
            };
            paymentStack.Children.Add(_paymentMethodTitle);

            paymentStack.Children.Add(CreateValueLabel("PaymentMethod"));
            contentStack.Children.Add(paymentStack);

            var _orderSummaryTitle = new Label {
                Text = Translate("OrderSummary"),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 5d, 0d, 5d),
                Style = FindResource<Style>("RegisterTextStyleBig"),
                TextColor = FindResource<Color>("BrownColor")
            };
            contentStack.Children.Add(_orderSummaryTitle);

            var shippingStack = CreateRowStack();
            shippingStack.Children.Add(CreateTitleLabel("ShippingAmountTitle"));
            shippingStack.Children.Add(CreateValueLabel("ShippingAmount"));
            contentStack.Children.Add(shippingStack);

            var subTotalStack = CreateRowStack();
            subTotalStack.Children.Add(CreateTitleLabel("SubTotal"));
            subTotalStack.Children.Add(CreateValueLabel("SubTotal"));
            contentStack.Children.Add(subTotalStack);

            var totalStack = CreateRowStack();
            totalStack.Children.Add(CreateTitleLabel("TotalTitle"));
            totalStack.Children.Add(CreateValueLabel("Total"));
            contentStack.Children.Add(totalStack);

            mainPanel.Children.Add(contentStack);
            scrollView.Content = mainPanel;
            pageGrid.Children.Add(scrollView);
            mainLayout.Children.Add(pageGrid);

            rootLayout.Children.Add(mainLayout);
            rootLayout.Children.Add(new ProgressPopup());
            rootLayout.Children.Add(new _ControlsMainMessagePopup1());

            this.SetValue(ContentPage.ContentProperty, rootLayout);
        }

        /// <summary>
        /// Each title/value row uses this white horizontal stack; FillAndExpand lets a
        /// StartAndExpand title and an EndAndExpand value sit at opposite edges.
        /// </summary>
        private static StackLayout CreateRowStack() {
            return new StackLayout {
                BackgroundColor = Color.White,
                Padding = new Thickness(5d),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        private Label CreateTitleLabel(string translationKey) {
            return new Label {
                Text = Translate(translationKey),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0d, 0d, 0d, 0d),
                Style = FindResource<Style>("RegularStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FontSize = FindResource<double>("FontSizeSmall"),
                TextColor = FindResource<Color>("BrownColor")
            };
        }

        private Label CreateValueLabel(string bindingPath) {
            var label = new Label {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // The binding path is relative to the page's binding context.
            label.SetBinding(Label.TextProperty, bindingPath);
            label.FontSize = FindResource<double>("FontSizeSmall");
            label.Style = FindResource<Style>("RegularStyle");
            return label;
        }

        private static string Translate(string key) {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        /// <summary>
        /// Page resources win over application resources. A wrong T makes the cast throw.
        /// </summary>
        private T FindResource<T>(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
    }
}
