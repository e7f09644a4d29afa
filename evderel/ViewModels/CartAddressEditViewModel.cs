/*
 * Drives an address form that either edits or adds a delivery address, for a signed-in customer or
 * for a guest. InitializeAsync reads the navigation argument to pick the mode, loads the country
 * list and fills addressDetails from the stored guest address, from the customer profile, or with
 * empty values. CountrySelected rebuilds the region list and phone prefix for the chosen country,
 * and the zone selection writes its id back into addressDetails.RegionId. OnUpdateCommand
 * validates the form, then either stores a guest address in Global.GuestAddress and goes back, or
 * reloads the customer profile, changes or appends the address and sends the whole customer object
 * back through the authentication service.
 */
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.MagentoModels;
using evderel.Models;
using evderel.Services;
using evderel.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace evderel.ViewModels
{
    /// <summary>
    /// The mode is carried by three properties: UpdateButtonTitle, which is compared against
    /// Resources.Update or Resources.AddNew when saving; IsUserLoggedIn, which is false only for
    /// the guest argument; and IsGuest.
    /// </summary>
    public class CartAddressEditViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;
        private ItemData _selectedCountryItemData;
        private ItemData _selectedZoneItemData;
        private ObservableCollection<ItemData> _countryDataCollection;
        private ObservableCollection<ItemData> _zoneDataCollection;
        private bool _displayPopup;
        private AddressDetails _addressDetails;
        private bool _isGuest;
        private string _updateButtonTitle;
        private bool _makeDefaultAddress;
        private bool _isUserLoggedIn;
        private bool _isZoneDataCollectionHaveItems;
        /// <summary>
        /// Dialling prefix kept apart from the number. Saving joins them as prefix, one space, then
        /// number, and loading splits them at spaces again.
        /// </summary>
        private string _countryCode;
        private string title;

        /// <summary>
        /// Each read of these command properties builds a new Command around its handler.
        /// </summary>
        public ICommand BackCommand => new Command(OnBackCommand);
        /// <summary>
        /// Sets the shared Global.FromBack flag before leaving. OnUpdateCommand sets it back to
        /// false before saving.
        /// </summary>
        private async void OnBackCommand()
        {
            Global.FromBack = true;
            await _navigationService.PopToAsync();
        }
        public ICommand CountrySelectedCommand => new Command(CountrySelected);

        /// <summary>
        /// Runs when a country is picked. It copies the country id into the form, rebuilds the
        /// region list from that country's AvailableRegions and then fetches the calling code
        /// asynchronously, so CountryCode updates after the zones.
        /// </summary>
        private async void CountrySelected()
        {
            if (addressDetails != null)
            {
                addressDetails.CountryId = SelectedCountryItemData?.Id;
            }
            LoadZoneListByCountryId(SelectedCountryItemData?.Id);
            var countryCodeResult = await _catalogDataService.GetCountryCode(SelectedCountryItemData?.Id);
            if (countryCodeResult != null)
            {
                // The prefix is two zeros plus the first calling code, so calling code 44 gives
                // 0044. If callingCodes is null, the prefix is just 00.
                CountryCode = "00" + countryCodeResult.callingCodes?[0];
            }
        }
        public ICommand UpdateCommand => new Command(OnUpdateCommand);
        private string EmailTemp = "";
        /// <summary>
        /// The save mode is chosen by comparing the button text with the Update and AddNew resource
        /// strings, so any other title does nothing after validation. Guests save locally to
        /// Global.GuestAddress, while signed-in users save to the profile through UpdateUserData.
        /// </summary>
        private async void OnUpdateCommand()
        {
            if (IsFormValid())
            {
                // An offline save stops here with a warning popup, before any shared state is
                // touched.
                if (!_connectionService.IsConnected)
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.CheckInternetConnection;
                    MsgPopupIsOpened = true;
                    return;
                }
                Global.FromBack = false;
                if (UpdateButtonTitle == Resources.Update)
                {
                    // Guest edit: the address is only rebuilt in memory, replacing
                    // Global.GuestAddress, and then the page is popped. Nothing is sent, and
                    // unlike the add path an empty postcode is left as is.
                    if (IsUserLoggedIn == false)
                    {
                        var cartAddress = new Address();
                        cartAddress.prefix = addressDetails.AddressPrefix;
                        cartAddress.firstname = addressDetails.FirstName;
                        cartAddress.lastname = addressDetails.LastName;
                        // The stored phone is prefix, one space, then number, so 0044 and 7000
                        // give "0044 7000". InitializeAsync later splits it at the space.
                        cartAddress.telephone = CountryCode + " " + addressDetails.Telephone;
                        // Street is always sent as three lines, with only the first one filled.
                        cartAddress.street = new List<string> { addressDetails.Street, "", "" };
                        cartAddress.city = addressDetails.City;
                        cartAddress.region_id = addressDetails.RegionId;
                        cartAddress.postcode = addressDetails.Postcode;
                        cartAddress.country_id = addressDetails.CountryId;
                        cartAddress.countryId = addressDetails.CountryId;
                        cartAddress.default_shipping = addressDetails.IsDefaultAddressChecked;
                        cartAddress.default_billing = addressDetails.IsDefaultAddressChecked;
                        cartAddress.fullname = addressDetails.FirstName + " " + addressDetails.LastName;
                        // fullname and address are display strings built only for the guest copy,
                        // in the form City - Street - prefix number.
                        cartAddress.address = addressDetails.City + " - " + addressDetails.Street + " - " + CountryCode + " " + addressDetails.Telephone;
                        cartAddress.email = addressDetails.Email?.Trim();
                        Global.GuestAddress = cartAddress;

                        await _navigationService.PopToAsync();
                        return;
                    }
                    // Signed-in edit: the trimmed email and the address id are put in Global
                    // before the server call, so they stay set even if the update then fails.
                    DisplayProgressPopup = true;
                    Global.TempUserPaymentEmail = addressDetails.Email?.Trim();
                    Global.TempUserAddressId = addressDetails.Id;
                    // The profile is reloaded fresh, and the matching address is changed in place
                    // inside customer.addresses, so sending the customer object also sends the
                    // edit.
                    var customer = await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                    Address editedAddress = null;
                    // If the profile or its address list can't be loaded, nothing is sent and no
                    // message is shown; only the progress popup is hidden.
                    if (customer?.addresses != null)
                    {
                        if (string.IsNullOrEmpty(addressDetails.Postcode))
                        {
                            // An empty postcode is replaced by the fixed value 3000 before saving.
                            addressDetails.Postcode = "3000";
                        }

                        // SingleOrDefault gives null when no address has this id and throws if
                        // several do. With null, the customer is still sent, but without this
                        // address changed.
                        editedAddress = customer?.addresses.SingleOrDefault(x => x.id == addressDetails.Id);
                        if (editedAddress != null)
                        {
                            editedAddress.prefix = addressDetails.AddressPrefix;
                            editedAddress.firstname = addressDetails.FirstName;
                            editedAddress.lastname = addressDetails.LastName;
                            editedAddress.telephone = CountryCode + " " + addressDetails.Telephone;
                            editedAddress.street = new List<string> { addressDetails.Street, "", "" };
                            editedAddress.city = addressDetails.City;
                            editedAddress.region_id = addressDetails.RegionId;
                            // A region id of 0 means no region was picked, so the loaded region
                            // object is dropped as well.
                            if (addressDetails.RegionId == 0) editedAddress.region = null;
                            editedAddress.postcode = addressDetails.Postcode;
                            editedAddress.country_id = addressDetails.CountryId;
                            editedAddress.countryId = addressDetails.CountryId;
                            editedAddress.default_shipping = addressDetails.IsDefaultAddressChecked;
                            editedAddress.default_billing = addressDetails.IsDefaultAddressChecked;

                        }
                        var customerRootObject = new CustomerRootObject();
                        // Checking the box makes this address both the default billing and the
                        // default shipping address, stored as the id in string form. Leaving it
                        // unchecked keeps the customer's current defaults.
                        if (addressDetails.IsDefaultAddressChecked)
                        {
                            customer.default_billing = addressDetails.Id + "";
                            customer.default_shipping = addressDetails.Id + "";
                        }
                        // When custom_attributes has exactly one entry, it is emptied before
                        // sending; any other count is sent as loaded.
                        if (customer?.custom_attributes?.Count == 1)
                        {
                            customer?.custom_attributes.Clear();
                        }
                        customerRootObject.customer = customer;
                        var result = await _authenticationService.UpdateUserData(customerRootObject);
                        // Only the exact string OK from UpdateUserData counts as success. Null or
                        // any other text shows the retry warning.
                        if (result != null && result == "OK")
                        {
                            // The profile is loaded again after the update; the result itself is
                            // not read here.
                            await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                            DisplayProgressPopup = false;
                            await ShowSuccessMsg(Resources.DataUpdated, true);
                        }
                        else
                        {
                            MsgPopupIcone = FontAwesomeIcons.Warning;
                            MsgPopupMessage = Resources.FaildTryAgain;
                            MsgPopupIsOpened = true;
                        }
                    }
                    // Every signed-in edit passes here, so the progress popup closes after
                    // success, after failure and after an empty profile.
                    DisplayProgressPopup = false;
                }
                else if (UpdateButtonTitle == Resources.AddNew)
                {
                    // Guest add: this is the same local save as the guest edit, but an empty
                    // postcode is first set to 3000.
                    if (IsUserLoggedIn == false)
                    {
                        if (string.IsNullOrEmpty(addressDetails.Postcode))
                        {
                            addressDetails.Postcode = "3000";
                        }
                        var cartAddress = new Address();
                        cartAddress.prefix = addressDetails.AddressPrefix;
                        cartAddress.firstname = addressDetails.FirstName;
                        cartAddress.lastname = addressDetails.LastName;
                        cartAddress.telephone = CountryCode + " " + addressDetails.Telephone;
                        cartAddress.street = new List<string> { addressDetails.Street, "", "" };
                        cartAddress.city = addressDetails.City;
                        cartAddress.region_id = addressDetails.RegionId;
                        cartAddress.postcode = addressDetails.Postcode;
                        cartAddress.country_id = addressDetails.CountryId;
                        cartAddress.countryId = addressDetails.CountryId;
                        cartAddress.default_shipping = addressDetails.IsDefaultAddressChecked;
                        cartAddress.default_billing = addressDetails.IsDefaultAddressChecked;
                        cartAddress.fullname = addressDetails.FirstName + " " + addressDetails.LastName;
                        cartAddress.address = addressDetails.City + " - " + addressDetails.Street + " - " + CountryCode + " " + addressDetails.Telephone;
                        cartAddress.email = addressDetails.Email?.Trim();
                        Global.GuestAddress = cartAddress;

                        await _navigationService.PopToAsync();
                        return;
                    }
                    DisplayProgressPopup = true;
                    // A loaded profile with no address list gets an empty one, so the new address
                    // can be appended. A null profile skips the save.
                    var customer = await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                    if (customer != null)
                    {
                        if (customer?.addresses == null)
                        {
                            customer.addresses = new List<Address>();
                        }
                    }
                    if (customer?.addresses != null)
                    {
                        if (string.IsNullOrEmpty(addressDetails.Postcode))
                        {
                            addressDetails.Postcode = "3000";
                        }
                        // The new address is built without an id. Among the country fields it sets
                        // only countryId, and it carries no default flags, so adding never changes
                        // the customer's defaults.
                        var cartAddress = new Address();
                        cartAddress.prefix = addressDetails.AddressPrefix;
                        cartAddress.firstname = addressDetails.FirstName;
                        cartAddress.lastname = addressDetails.LastName;
                        cartAddress.telephone = CountryCode + " " + addressDetails.Telephone;
                        cartAddress.street = new List<string> { addressDetails.Street, "", "" };
                        cartAddress.city = addressDetails.City;
                        cartAddress.region_id = addressDetails.RegionId;
                        if (addressDetails.RegionId == 0) cartAddress.region = null;
                        cartAddress.postcode = addressDetails.Postcode;
                        cartAddress.countryId = addressDetails.CountryId;
                        var customerRootObject = new CustomerRootObject();
                        customer.addresses.Add(cartAddress);
                        if (customer?.custom_attributes?.Count == 1)
                        {
                            customer?.custom_attributes.Clear();
                        }
                        customerRootObject.customer = customer;
                        var result = await _authenticationService.UpdateUserData(customerRootObject);
                        if (result != null && result == "OK")
                        {
                            await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                            DisplayProgressPopup = false;
                            Global.TempUserPaymentEmail = addressDetails.Email?.Trim();
                            // The email and the temporary id are stored only on success, unlike
                            // the edit path. The id becomes -1 because the new address has no id
                            // here.
                            Global.TempUserAddressId = -1;

                            await ShowSuccessMsg(Resources.DataUpdated, true);
                        }
                        else
                        {
                            MsgPopupIcone = FontAwesomeIcons.Warning;
                            MsgPopupMessage = Resources.FaildTryAgain;
                            MsgPopupIsOpened = true;
                        }
                    }
                    DisplayProgressPopup = false;
                }
            }
           
        }
        /// <summary>
        /// Checks the required fields in a fixed order and stops at the first blank one, showing
        /// the same RequiredFields warning for each. Trim makes whitespace-only values count as
        /// blank, and a null addressDetails fails the first check. Postcode and region are never
        /// required, and email is required only when IsUserLoggedIn is false.
        /// </summary>
        private bool IsFormValid()
        {
            if (string.IsNullOrEmpty(addressDetails?.FirstName?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            if (string.IsNullOrEmpty(addressDetails?.LastName?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            if (string.IsNullOrEmpty(addressDetails?.Telephone?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            // The country is checked through the picker selection, not through
            // addressDetails.CountryId.
            if (SelectedCountryItemData == null)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            if (string.IsNullOrEmpty(addressDetails?.Street?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            if (string.IsNullOrEmpty(addressDetails?.City?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            if (IsUserLoggedIn==false)
            {
                if (string.IsNullOrEmpty(addressDetails?.Email?.Trim()))
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = Resources.RequiredFields;
                    MsgPopupIsOpened = true;
                    return false;
                }

            }
            return true;
        }
        /// <summary>
        /// IsUserLoggedIn starts true and is only turned off by the -2 argument. The zone
        /// collection is created here, so LoadZoneListByCountryId can always clear and fill it.
        /// </summary>
        public CartAddressEditViewModel(IConnectionService connectionService, INavigationService navigationService, IDialogService dialogService, IAuthenticationService authenticationService, ISettingsService settingsService, ICatalogDataService catalogDataService) : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
            IsUserLoggedIn = true;
            ZoneDataCollection = new ObservableCollection<ItemData>();
        }
        /// <summary>
        /// data chooses the mode: null adds for a signed-in user, a numeric string edits that
        /// address id, "-1" adds with IsGuest set while still signed in, and "-2" is guest entry.
        /// Any non-string object leaves addressId at 0 and takes the profile branch.
        /// </summary>
        public override async Task InitializeAsync(object data)
        {
            DisplayProgressPopup = true;
            try
            {
                // Countries are sorted by localized name, and entries without a name are skipped.
                // A failure is only logged, leaving the list empty or partial, so later country
                // lookups give null.
                CountryDataCollection = new ObservableCollection<ItemData>();
                var countryList = await _authenticationService.GetCountryList();
                countryList?.OrderBy(x => x.full_name_locale)?.ToList()?.ForEach(x =>
                {
                    if (!string.IsNullOrEmpty(x.full_name_locale))
                    {
                        CountryDataCollection.Add(new ItemData() { Id = x.id, Name = x.full_name_locale, AvailableRegions = x.available_regions });
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            int addressId = 0;

            UpdateButtonTitle = Resources.AddNew;
            Title = Resources.AddNew.ToUpper();

            if (data is string)
            {
                // A non-numeric string makes Convert.ToInt32 throw.
                addressId = Convert.ToInt32(data);
                UpdateButtonTitle = Resources.Update;
                Title = Resources.Update.ToUpper();
                if (addressId == -1)
                {
                    IsUserLoggedIn = true;
                    UpdateButtonTitle = Resources.AddNew;
                    Title = Resources.AddNew.ToUpper();
                    IsGuest = true;
                }
                else if (addressId == -2)
                {
                    UpdateButtonTitle = Resources.AddNew;
                    Title = Resources.AddNew.ToUpper();
                    IsUserLoggedIn = false;
                    IsGuest = true;
                }
            }
            // Every add mode starts from an empty AddressDetails with MakeDefaultAddress false.
            // Only the -2 guest mode may prefill from Global.GuestAddress.
            if (addressId == -1 || data == null || addressId == -2)
            {
                DisplayProgressPopup = false;
                addressDetails = new AddressDetails();
                MakeDefaultAddress = false;
                // A stored guest address switches the page to Update mode, so the next save
                // replaces it.
                if (!IsUserLoggedIn && addressId==-2)
                {
                    if (Global.GuestAddress != null)
                    {
                        UpdateButtonTitle = Resources.Update;
                        Title = Resources.Update.ToUpper();
                        addressDetails.AddressPrefix = Global.GuestAddress.prefix;
                        addressDetails.FirstName = Global.GuestAddress.firstname;
                        addressDetails.LastName = Global.GuestAddress.lastname;
                        addressDetails.Telephone = Global.GuestAddress.telephone;
                        // The phone is split at spaces: part 0 is the prefix and part 1 the
                        // number, so "0044 7000" gives 0044 and 7000. A phone without a space
                        // stays whole and CountryCode keeps its value. Text after a second space
                        // is not kept.
                        if (Global.GuestAddress?.telephone?.IndexOf(" ", StringComparison.Ordinal) != -1 && Global.GuestAddress.telephone != null)
                        {
                            addressDetails.Telephone = Global.GuestAddress.telephone.Split(' ')[1];
                            CountryCode = Global.GuestAddress.telephone.Split(' ')[0];
                        }
                        addressDetails.Street = Global.GuestAddress.street?[0];
                        addressDetails.City = Global.GuestAddress.city;
                        addressDetails.RegionId = Global.GuestAddress.region_id;
                        addressDetails.Postcode = Global.GuestAddress.postcode;
                        addressDetails.CountryId = Global.GuestAddress.country_id;
                        addressDetails.Email = Global.GuestAddress.email?.Trim();
                        
                    }
                    // With no saved country, the id KW is selected and also written into the form.
                    if (!string.IsNullOrEmpty(addressDetails.CountryId))
                    {
                        SelectedCountryItemData = CountryDataCollection.SingleOrDefault(x => x.Id == addressDetails.CountryId);
                    }
                    else
                    {
                        SelectedCountryItemData = CountryDataCollection.SingleOrDefault(x => x.Id == "KW");
                        addressDetails.CountryId = "KW";
                    }
                }
                else
                {
                    // The other add modes always start with KW selected.
                    SelectedCountryItemData = CountryDataCollection.SingleOrDefault(x => x.Id == "KW");
                    addressDetails.CountryId = "KW";
                }

            }
            else
            {

                // Edit mode: the address is read from a freshly loaded profile, and finding an
                // address list also marks the user as signed in.
                var customer = await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                Address editedAddress = null;
                if (customer?.addresses != null)
                {
                    IsUserLoggedIn = true;
                    // SingleOrDefault throws if several addresses share this id.
                    editedAddress = customer?.addresses.SingleOrDefault(x => x.id == addressId);
                }
                
                addressDetails = new AddressDetails() { Id = addressId };
                addressDetails.AddressPrefix = editedAddress?.prefix;
                addressDetails.FirstName = editedAddress?.firstname;
                addressDetails.LastName = editedAddress?.lastname;
                addressDetails.Telephone = editedAddress?.telephone;
                // If the id is not among the profile addresses, editedAddress is null and the
                // form starts empty, with no region.
                addressDetails.Street = editedAddress?.street[0];
                addressDetails.City = editedAddress?.city;
                addressDetails.RegionId = editedAddress?.region_id ?? 0;
                addressDetails.Postcode = editedAddress?.postcode;
                addressDetails.CountryId = editedAddress?.country_id;
                // The email comes from the customer account, not from the address.
                addressDetails.Email = customer?.email?.Trim();
                // A null address or a null phone also passes this test, because null differs from
                // -1. In that case both Telephone and CountryCode are set to null.
                if (editedAddress?.telephone?.IndexOf(" ", StringComparison.Ordinal) != -1)
                {
                    addressDetails.Telephone = editedAddress?.telephone?.Split(' ')[1];
                    CountryCode = editedAddress?.telephone?.Split(' ')[0];
                }
                // MakeDefaultAddress stays true unless this address is already the default billing
                // one. For example, default_billing "12" with Id 12 ticks the box and sets
                // MakeDefaultAddress false.
                MakeDefaultAddress = true;
                if (customer?.default_billing == addressDetails?.Id + "")
                {
                    addressDetails.IsDefaultAddressChecked = true;
                    MakeDefaultAddress = false;
                }
                // Setting SelectedCountryItemData only stores the value and notifies. The zones
                // and the prefix are rebuilt by CountrySelected, not here.
                if (!string.IsNullOrEmpty(addressDetails.CountryId))
                {
                    SelectedCountryItemData = CountryDataCollection.SingleOrDefault(x => x.Id == addressDetails.CountryId);
                }
                else
                {
                    SelectedCountryItemData = CountryDataCollection.SingleOrDefault(x => x.Id == "KW");
                    addressDetails.CountryId = "KW";
                }
                DisplayProgressPopup = false;
            }
        }
        /// <summary>
        /// Rebuilds ZoneDataCollection from the selected country's AvailableRegions, then
        /// reconciles addressDetails.RegionId with it. Errors are only written to the console.
        /// </summary>
        private void LoadZoneListByCountryId(string id)
        {
            try
            {
                Helper.ClearObservableCollection(ZoneDataCollection);
                SelectedCountryItemData?.AvailableRegions?.ForEach(x =>
                {
                    ZoneDataCollection.Add(new ItemData() { Id = x?.id, Name = x?.name });
                });
                IsZoneDataCollectionHaveItems = false;
                // The flag tells the view whether the country has any regions. It is reset to
                // false first, so an empty list clears it.
                if (ZoneDataCollection?.Count != 0)
                {
                    IsZoneDataCollectionHaveItems = true;
                }
                if (addressDetails != null)
                {
                    // A saved region id is matched by its string form, so RegionId 5 picks the
                    // zone with Id "5". If nothing matches, the selection becomes null, which the
                    // setter turns into RegionId 0.
                    if (addressDetails?.RegionId != 0)
                    {
                        SelectedZoneItemData = ZoneDataCollection.SingleOrDefault(x => x.Id == addressDetails?.RegionId.ToString());
                    }
                }
                if (addressDetails != null)
                {
                    // RegionId is then made to follow the current zone selection. With no
                    // selection, Convert.ToInt32 of null gives 0.
                    addressDetails.RegionId = Convert.ToInt32(SelectedZoneItemData?.Id);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Setting this does not reload the zones by itself; CountrySelectedCommand does that.
        /// </summary>
        public ItemData SelectedCountryItemData
        {
            get { return _selectedCountryItemData; }
            set
            {
                _selectedCountryItemData = value;
                OnPropertyChanged(nameof(SelectedCountryItemData));
            }
        }
        /// <summary>
        /// Keeps addressDetails.RegionId in step with the picked zone, using 0 for a null
        /// selection, so saving reads RegionId rather than this property.
        /// </summary>
        public ItemData SelectedZoneItemData
        {
            get { return _selectedZoneItemData; }
            set
            {
                _selectedZoneItemData = value;
                if (addressDetails != null)
                {
                    addressDetails.RegionId = Convert.ToInt32(SelectedZoneItemData?.Id);
                }
                OnPropertyChanged(nameof(SelectedZoneItemData));
            }
        }

        public ObservableCollection<ItemData> CountryDataCollection
        {
            get { return _countryDataCollection; }
            set
            {
                _countryDataCollection = value;
                OnPropertyChanged(nameof(CountryDataCollection));
            }
        }

        public ObservableCollection<ItemData> ZoneDataCollection
        {
            get { return _zoneDataCollection; }
            set
            {
                _zoneDataCollection = value;
                OnPropertyChanged(nameof(ZoneDataCollection));
            }
        }

        public bool DisplayPopup
        {
            get { return _displayPopup; }
            set
            {
                _displayPopup = value;
                OnPropertyChanged(nameof(DisplayPopup));
            }
        }

        /// <summary>
        /// The form data the view edits and OnUpdateCommand reads. InitializeAsync replaces it as a
        /// whole in every mode.
        /// </summary>
        public AddressDetails addressDetails
        {
            get { return _addressDetails; }
            set
            {
                _addressDetails = value;
                OnPropertyChanged(nameof(addressDetails));
            }
        }

        public bool IsGuest
        {
            get { return _isGuest; }
            set
            {
                _isGuest = value;
                OnPropertyChanged(nameof(IsGuest));
            }
        }

        /// <summary>
        /// Its text doubles as the save mode: OnUpdateCommand compares it with Resources.Update and
        /// Resources.AddNew.
        /// </summary>
        public string UpdateButtonTitle
        {
            get { return _updateButtonTitle; }
            set
            {
                _updateButtonTitle = value;
                OnPropertyChanged(nameof(UpdateButtonTitle));
            }
        }

        /// <summary>
        /// False in every add mode and when the edited address is already the default billing one.
        /// </summary>
        public bool MakeDefaultAddress
        {
            get { return _makeDefaultAddress; }
            set
            {
                _makeDefaultAddress = value;
                OnPropertyChanged(nameof(MakeDefaultAddress));
            }
        }

        /// <summary>
        /// False only in guest mode. It decides between local and server saving, and whether email
        /// is required.
        /// </summary>
        public bool IsUserLoggedIn
        {
            get { return _isUserLoggedIn; }
            set
            {
                _isUserLoggedIn = value;
                OnPropertyChanged(nameof(IsUserLoggedIn));
            }
        }

        /// <summary>
        /// Set by LoadZoneListByCountryId from the zone count.
        /// </summary>
        public bool IsZoneDataCollectionHaveItems
        {
            get { return _isZoneDataCollectionHaveItems; }
            set
            {
                _isZoneDataCollectionHaveItems = value;
                OnPropertyChanged(nameof(IsZoneDataCollectionHaveItems));
            }
        }

        /// <summary>
        /// Set from the calling-code lookup or from a split stored phone, and joined before the
        /// number with one space when saving.
        /// </summary>
        public string CountryCode
        {
            get { return _countryCode; }
            set
            {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
            }
        }

        /// <summary>
        /// Unlike the other properties, this one raises a change only when the text actually
        /// differs.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }
    }
}
