/*
 * Builds an address form in code, binding each field to the view model, and layers a message popup
 * over the scrolling form.
 */
using evderel.ViewModels;
using evderel.Utility;
using evderel.ViewModels.Base;
using evderel.Converters;
using evderel.Views.Shared;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartAddressEditView : ContentPageBase
    {
        private AbsoluteLayout rootLayout;
        private StackLayout mainLayout;

        public CartAddressEditView()
        {
            InitializeComponent();
            // Bindings set above stay inert until this wires in the view model as the binding
            // context.
            ViewModelLocator.SetAutoWireViewModel(this, true);
        }

        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, nameof(CartAddressEditViewModel.UpdateButtonTitle));

            var firstNameEntry = new Entry { Placeholder = AppResources.Resources.FirstName };
            firstNameEntry.SetBinding(Entry.TextProperty, "addressDetails.FirstName");

            var lastNameEntry = new Entry { Placeholder = AppResources.Resources.LastName };
            lastNameEntry.SetBinding(Entry.TextProperty, "addressDetails.LastName");

            var countryCodeLabel = new Label { VerticalOptions = LayoutOptions.Center };
            countryCodeLabel.SetBinding(Label.TextProperty, nameof(CartAddressEditViewModel.CountryCode));

            var telephoneEntry = new Entry { Keyboard = Keyboard.Telephone, HorizontalOptions = LayoutOptions.FillAndExpand, Placeholder = AppResources.Resources.EnterYourPhone };
            telephoneEntry.SetBinding(Entry.TextProperty, "addressDetails.Telephone");

            var telephoneLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { countryCodeLabel, telephoneEntry }
            };

            // The email is asked of a guest only; a signed-in user's comes from the profile.
            var reverse = new BooleanReverseConverter();
            var emailLayout = new StackLayout();
            emailLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(CartAddressEditViewModel.IsUserLoggedIn), converter: reverse);

            var emailEntry = new Entry { Keyboard = Keyboard.Email, Placeholder = AppResources.Resources.EnterYourEmail };
            emailEntry.SetBinding(VisualElement.IsEnabledProperty, nameof(CartAddressEditViewModel.IsUserLoggedIn), converter: reverse);
            emailEntry.SetBinding(Entry.TextProperty, "addressDetails.Email");
            emailLayout.Children.Add(emailEntry);

            // A picked country loads its regions and calling code.
            var countryPicker = new Picker { Title = AppResources.Resources.SelectCountry, ItemDisplayBinding = new Binding("Name") };
            countryPicker.SetBinding(Picker.ItemsSourceProperty, nameof(CartAddressEditViewModel.CountryDataCollection));
            countryPicker.SetBinding(Picker.SelectedItemProperty, nameof(CartAddressEditViewModel.SelectedCountryItemData));
            countryPicker.SelectedIndexChanged += (sender, e) => (BindingContext as CartAddressEditViewModel)?.CountrySelectedCommand.Execute(null);

            var zoneLayout = new StackLayout();
            zoneLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(CartAddressEditViewModel.IsZoneDataCollectionHaveItems));

            var zonePicker = new Picker { Title = AppResources.Resources.SelectStateProvince, ItemDisplayBinding = new Binding("Name") };
            zonePicker.SetBinding(Picker.ItemsSourceProperty, nameof(CartAddressEditViewModel.ZoneDataCollection));
            zonePicker.SetBinding(Picker.SelectedItemProperty, nameof(CartAddressEditViewModel.SelectedZoneItemData));
            zonePicker.SetBinding(VisualElement.IsEnabledProperty, nameof(CartAddressEditViewModel.IsZoneDataCollectionHaveItems));
            zoneLayout.Children.Add(zonePicker);

            var streetEditor = new Editor { HeightRequest = 80, Placeholder = AppResources.Resources.AddressStreetBuilding };
            streetEditor.SetBinding(Editor.TextProperty, "addressDetails.Street");

            var cityEntry = new Entry { Placeholder = AppResources.Resources.City };
            cityEntry.SetBinding(Entry.TextProperty, "addressDetails.City");

            var postcodeEntry = new Entry { Keyboard = Keyboard.Numeric, Placeholder = AppResources.Resources.ZipPostalCode };
            postcodeEntry.SetBinding(Entry.TextProperty, "addressDetails.Postcode");

            var defaultAddressSwitch = new Switch();
            defaultAddressSwitch.SetBinding(Switch.IsToggledProperty, "addressDetails.IsDefaultAddressChecked");

            var defaultAddressLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { defaultAddressSwitch }
            };
            defaultAddressLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(CartAddressEditViewModel.MakeDefaultAddress));

            var updateButton = new Button();
            updateButton.SetBinding(Button.TextProperty, nameof(CartAddressEditViewModel.UpdateButtonTitle));
            updateButton.SetBinding(Button.CommandProperty, nameof(CartAddressEditViewModel.UpdateCommand));

            var backButton = new Button { Text = AppResources.Resources.Back };
            backButton.SetBinding(Button.CommandProperty, nameof(CartAddressEditViewModel.BackCommand));

            mainLayout = new StackLayout
            {
                Padding = new Thickness(15),
                Spacing = 10,
                Children =
                {
                    firstNameEntry,
                    lastNameEntry,
                    telephoneLayout,
                    emailLayout,
                    countryPicker,
                    zoneLayout,
                    streetEditor,
                    cityEntry,
                    postcodeEntry,
                    defaultAddressLayout,
                    updateButton,
                    backButton
                }
            };

            var scrollView = new ScrollView { Content = mainLayout };

            rootLayout = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(scrollView);
            rootLayout.Children.Add(new _ControlsMainMessagePopup1());

            Content = rootLayout;
        }
    }
}
