using evderel.ViewModels;
using evderel.Utility;
using evderel.ViewModels.Base;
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
            ViewModelLocator.SetAutoWireViewModel(this, true);
        }

        /// <summary>
        /// Bindings resolve against the page BindingContext; "addressDetails.*" paths need that
        /// property to be non-null, or the fields stay empty.
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(Page.TitleProperty, nameof(CartAddressEditViewModel.UpdateButtonTitle));

            var firstNameEntry = new Entry();
            firstNameEntry.SetBinding(Entry.TextProperty, "addressDetails.FirstName");

            var lastNameEntry = new Entry();
            lastNameEntry.SetBinding(Entry.TextProperty, "addressDetails.LastName");

            var countryCodeLabel = new Label { VerticalOptions = LayoutOptions.Center };
            countryCodeLabel.SetBinding(Label.TextProperty, nameof(CartAddressEditViewModel.CountryCode));

            var telephoneEntry = new Entry { Keyboard = Keyboard.Telephone, HorizontalOptions = LayoutOptions.FillAndExpand };
            telephoneEntry.SetBinding(Entry.TextProperty, "addressDetails.Telephone");

            var telephoneLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { countryCodeLabel, telephoneEntry }
            };

            var emailLayout = new StackLayout();
            emailLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(CartAddressEditViewModel.IsUserLoggedIn));

            var emailEntry = new Entry { Keyboard = Keyboard.Email };
            emailEntry.SetBinding(VisualElement.IsEnabledProperty, nameof(CartAddressEditViewModel.IsUserLoggedIn));
            emailEntry.SetBinding(Entry.TextProperty, "addressDetails.Email");
            emailLayout.Children.Add(emailEntry);

            var zoneLayout = new StackLayout();
            zoneLayout.SetBinding(VisualElement.IsVisibleProperty, nameof(CartAddressEditViewModel.IsZoneDataCollectionHaveItems));

            var zonePicker = new Picker();
            zonePicker.SetBinding(VisualElement.IsEnabledProperty, nameof(CartAddressEditViewModel.IsZoneDataCollectionHaveItems));
            zoneLayout.Children.Add(zonePicker);

            var streetEditor = new Editor { HeightRequest = 80 };
            streetEditor.SetBinding(Editor.TextProperty, "addressDetails.Street");

            var cityEntry = new Entry();
            cityEntry.SetBinding(Entry.TextProperty, "addressDetails.City");

            var postcodeEntry = new Entry { Keyboard = Keyboard.Numeric };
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

            var backButton = new Button();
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

            Content = rootLayout;
        }
    }
}
