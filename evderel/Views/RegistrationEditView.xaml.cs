/*
 * Builds an address form in code whose controls bind to the view model by name, except the country
 * picker, which syncs through events.
 */
using evderel.ViewModels;
using evderel.Utility;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    public partial class RegistrationEditView : ViewModels.Base.ContentPageBase
    {
        private AbsoluteLayout rootLayout;
        private StackLayout mainLayout;

        public RegistrationEditView()
        {
            InitializeComponent();
            ViewModelLocator.SetAutoWireViewModel(this, true);
        }

        /// <summary>
        /// An AbsoluteLayout overlays the back button and message popup on the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, "UpdateButtonTitle");

            rootLayout = new AbsoluteLayout();
            mainLayout = new StackLayout();

            var firstNameEntry = new Entry { Placeholder = AppResources.Resources.FirstName };
            firstNameEntry.SetBinding(Entry.TextProperty, "addressDetails.FirstName");
            mainLayout.Children.Add(firstNameEntry);

            var lastNameEntry = new Entry { Placeholder = AppResources.Resources.LastName };
            lastNameEntry.SetBinding(Entry.TextProperty, "addressDetails.LastName");
            mainLayout.Children.Add(lastNameEntry);

            var phoneLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            var countryCodeLabel = new Label { VerticalOptions = LayoutOptions.Center };
            countryCodeLabel.SetBinding(Label.TextProperty, "CountryCode");
            phoneLayout.Children.Add(countryCodeLabel);
            var telephoneEntry = new Entry { Placeholder = AppResources.Resources.PhoneNumber, Keyboard = Keyboard.Telephone, HorizontalOptions = LayoutOptions.FillAndExpand };
            telephoneEntry.SetBinding(Entry.TextProperty, "addressDetails.Telephone");
            phoneLayout.Children.Add(telephoneEntry);
            mainLayout.Children.Add(phoneLayout);

            var emailLabel = new Label { Text = AppResources.Resources.EmailTitle };
            emailLabel.SetBinding(IsVisibleProperty, "IsUserLoggedIn");
            mainLayout.Children.Add(emailLabel);
            var emailEntry = new Entry { Keyboard = Keyboard.Email };
            emailEntry.SetBinding(IsVisibleProperty, "IsUserLoggedIn");
            emailEntry.SetBinding(Entry.TextProperty, "addressDetails.Email");
            mainLayout.Children.Add(emailEntry);

            var countryPicker = new Picker { Title = AppResources.Resources.SelectCountry, ItemDisplayBinding = new Binding("Name") };
            countryPicker.SetBinding(Picker.ItemsSourceProperty, "CountryDataCollection");
            // The country goes between picker and view model by hand: through a SelectedItem binding
            // the view model's own choice came back to it and cleared the region it had just chosen.
            countryPicker.SelectedIndexChanged += (s, e) =>
            {
                if (BindingContext is RegistrationEditViewModel vm && vm.SelectedCountryItemData != countryPicker.SelectedItem)
                    vm.SelectedCountryItemData = (Models.ItemData)countryPicker.SelectedItem;
            };
            BindingContextChanged += (s, e) =>
            {
                if (BindingContext is RegistrationEditViewModel vm)
                    vm.PropertyChanged += (o, a) =>
                    {
                        if (a.PropertyName == nameof(vm.SelectedCountryItemData))
                            countryPicker.SelectedItem = vm.SelectedCountryItemData;
                    };
            };
            mainLayout.Children.Add(countryPicker);

            var zoneLabel = new Label { Text = AppResources.Resources.StateProvinceTitle };
            zoneLabel.SetBinding(IsVisibleProperty, "IsZoneDataCollectionHaveItems");
            mainLayout.Children.Add(zoneLabel);
            var zonePicker = new Picker { ItemDisplayBinding = new Binding("Name") };
            zonePicker.SetBinding(Picker.ItemsSourceProperty, "ZoneDataCollection");
            zonePicker.SetBinding(Picker.SelectedItemProperty, "SelectedZoneItemData");
            zonePicker.SetBinding(IsVisibleProperty, "IsZoneDataCollectionHaveItems");
            mainLayout.Children.Add(zonePicker);

            var streetEntry = new Entry { Placeholder = AppResources.Resources.AddressStreetBuilding };
            streetEntry.SetBinding(Entry.TextProperty, "addressDetails.Street");
            mainLayout.Children.Add(streetEntry);

            var cityEntry = new Entry { Placeholder = AppResources.Resources.City };
            cityEntry.SetBinding(Entry.TextProperty, "addressDetails.City");
            mainLayout.Children.Add(cityEntry);

            var postcodeEntry = new Entry { Placeholder = AppResources.Resources.ZipPostalCode };
            postcodeEntry.SetBinding(Entry.TextProperty, "addressDetails.Postcode");
            mainLayout.Children.Add(postcodeEntry);

            var defaultAddressLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            defaultAddressLayout.SetBinding(IsVisibleProperty, "MakeDefaultAddress");
            var defaultAddressSwitch = new Switch();
            defaultAddressSwitch.SetBinding(Switch.IsToggledProperty, "addressDetails.IsDefaultAddressChecked");
            defaultAddressLayout.Children.Add(defaultAddressSwitch);
            mainLayout.Children.Add(defaultAddressLayout);

            var updateButton = new Button();
            updateButton.SetBinding(Button.TextProperty, "UpdateButtonTitle");
            updateButton.SetBinding(Button.CommandProperty, "UpdateCommand");
            mainLayout.Children.Add(updateButton);

            AbsoluteLayout.SetLayoutBounds(mainLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainLayout, AbsoluteLayoutFlags.All);
            rootLayout.Children.Add(mainLayout);

            var backButton = new Button { Text = AppResources.Resources.Back };
            backButton.SetBinding(Button.CommandProperty, "BackCommand");
            AbsoluteLayout.SetLayoutBounds(backButton, new Rectangle(0, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(backButton, AbsoluteLayoutFlags.PositionProportional);
            rootLayout.Children.Add(backButton);
            rootLayout.Children.Add(new Shared._ControlsMainMessagePopup1());

            Content = rootLayout;
        }
    }
}
