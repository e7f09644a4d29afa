/*
 * View model behind a form for adding or editing one saved customer address. InitializeAsync loads
 * the country list, reads the navigation argument to choose add or update mode, and fills
 * addressDetails from the stored profile when editing. Choosing a country rebuilds the zone list
 * and looks up a dialling prefix, and choosing a zone writes its numeric id into
 * addressDetails.RegionId. The update command validates the form, loads a fresh customer record,
 * edits or appends the address, sends the whole customer back through UpdateUserData and reloads
 * the profile on an "OK" reply. The mode travels only as the localized button title, which the
 * update command compares against the resource strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using evderel.AppResources;
using evderel.Constants;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Models;
using evderel.MagentoModels;
using evderel.Services;
using evderel.ViewModels.Base;
using Xamarin.Forms;
using Region = evderel.Models.Region;

namespace evderel.ViewModels
{
    public class RegistrationEditViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;
        /// <summary>
        /// Country picked in the form; its AvailableRegions feed the zone list.
        /// </summary>
        private ItemData _selectedCountryItemData;
        /// <summary>
        /// Zone picked in the form; its string Id is parsed into addressDetails.RegionId.
        /// </summary>
        private ItemData _selectedZoneItemData;
        private ObservableCollection<ItemData> _countryDataCollection;
        private ObservableCollection<ItemData> _zoneDataCollection;
        private bool _displayPopup;
        private AddressDetails _addressDetails;
        private bool _isGuest;
        /// <summary>
        /// Holds either the Update or the AddNew resource string, and OnUpdateCommand branches on
        /// which one it equals.
        /// </summary>
        private string _updateButtonTitle;
        private bool _makeDefaultAddress;
        private bool _isUserLoggedIn;
        /// <summary>
        /// Dialling prefix such as "0044", stored in front of the telephone number joined by a
        /// single space.
        /// </summary>
        private string _countryCode;
        private string title;
        private string EmailTemp = "";
        private bool _isZoneDataCollectionHaveItems;

        /// <summary>
        /// The expression body builds a new Command on each read of the property.
        /// </summary>
        public ICommand BackCommand => new Command(OnBackCommand);

        private async void OnBackCommand()
        {
            // The flag is raised before leaving, while OnUpdateCommand lowers it again before
            // saving.
            Global.FromBack = true;
            await _navigationService.PopToAsync();
        }

        public ICommand CountrySelectedCommand => new Command(CountrySelected);

        /// <summary>
        /// Repeats the country side effects of the SelectedCountryItemData setter, but awaits the
        /// prefix lookup while the progress popup is shown.
        /// </summary>
        private async void CountrySelected()
        {
            if (addressDetails != null)
            {
                addressDetails.CountryId = SelectedCountryItemData?.Id;
            }

            DisplayProgressPopup = true;
            LoadZoneListByCountryId(SelectedCountryItemData?.Id);

            //Get call code and add to telephone
            var response = await _catalogDataService.GetCountryCode(SelectedCountryItemData?.Id);
            if (response != null)
            {
                // Only the first calling code is used, with "00" put in front: a reply whose
                // callingCodes is ["44"] gives "0044". When callingCodes is null the result is
                // just "00".
                CountryCode = "00" + response.callingCodes?[0];
            }
            DisplayProgressPopup = false;
        }

        public ICommand UpdateCommand => new Command(OnUpdateCommand);

        /// <summary>
        /// Mode comes from the button title, and both branches reload the customer from the server
        /// rather than using a cached copy, so the full record sent back contains that server state
        /// plus this form's changes.
        /// </summary>
        private async void OnUpdateCommand()
        {
            if (IsFormValid())
            {
                if (!_connectionService.IsConnected)
                {
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = AppResources.Resources.CheckInternetConnection;
                    MsgPopupIsOpened = true;
                }
                else
                {
                    Global.FromBack = false;
                    // Plain string equality against the current resource value, so the title must
                    // have been set from the same resources in InitializeAsync.
                    if(UpdateButtonTitle == AppResources.Resources.Update)
                    {
                        DisplayProgressPopup = true;
                        Customer resCustomer = await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                        Address resAddressToUpdate = null;

                        // When the profile has no address list, neither the update nor a message
                        // takes place, and only the progress popup is closed at the end.
                        if (resCustomer?.addresses != null)
                        {
                            if (string.IsNullOrEmpty(addressDetails.Postcode))
                            {
                                addressDetails.Postcode = "3000";
                            }

                            // SingleOrDefault throws if two saved addresses share this id. If no
                            // address matches, nothing is sent and the retry message is shown.
                            resAddressToUpdate = resCustomer?.addresses.SingleOrDefault(x => x.id == addressDetails.Id);
                            if (resAddressToUpdate != null)
                            {
                                resAddressToUpdate.prefix = addressDetails.AddressPrefix;
                                resAddressToUpdate.firstname = addressDetails.FirstName;
                                resAddressToUpdate.lastname = addressDetails.LastName;
                                // Joins the prefix and the number with one space, which is the
                                // separator InitializeAsync splits on when the address is opened
                                // again.
                                resAddressToUpdate.telephone = CountryCode + " " + addressDetails.Telephone;
                                // The street is sent as three lines, and only the first holds the
                                // form value.
                                resAddressToUpdate.street = new List<string>() { addressDetails.Street, "", ""};
                                resAddressToUpdate.city = addressDetails.City;
                                resAddressToUpdate.region_id = addressDetails.RegionId;
                                // A RegionId of 0 means no zone was chosen, so the region object
                                // is cleared instead of being left at its old value.
                                if (addressDetails.RegionId == 0)
                                {
                                    resAddressToUpdate.region = null;
                                }
                                resAddressToUpdate.postcode = addressDetails.Postcode;
                                resAddressToUpdate.country_id = addressDetails.CountryId;
                                resAddressToUpdate.countryId = addressDetails.CountryId;

                                // One checkbox sets both the shipping and the billing default of
                                // this address.
                                resAddressToUpdate.default_shipping = addressDetails.IsDefaultAddressChecked;
                                resAddressToUpdate.default_billing = addressDetails.IsDefaultAddressChecked;
                            }
                            else
                            {
                                DisplayProgressPopup = false;
                                await ShowFailMsg(AppResources.Resources.FaildTryAgain);
                                return;
                            }

                            //Remove custom_attributes Value
                            CustomerRootObject rootObject = new CustomerRootObject();

                            // The customer-level defaults point at the address id as a string, and
                            // they are only set here, never cleared, when the box is unchecked.
                            if (addressDetails.IsDefaultAddressChecked == true)
                            {
                                resCustomer.default_billing = addressDetails.Id.ToString();
                                resCustomer.default_shipping = addressDetails.Id.ToString();
                            }

                            // Only a list holding exactly one custom attribute is emptied, and
                            // lists of any other length are sent unchanged.
                            if (resCustomer?.custom_attributes?.Count == 1)
                            {
                                resCustomer?.custom_attributes.Clear();
                            }

                            rootObject.customer = resCustomer;
                            // Success is judged only by the reply being exactly "OK", and any
                            // other reply, including null, shows the retry message.
                            var response = await _authenticationService.UpdateUserData(rootObject);
                            if (response != null && response == "OK")
                            {
                                // The returned customer is not used here, and the reload runs
                                // before the success message is shown.
                                await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                                DisplayProgressPopup = false;
                                await ShowSuccessMsg(AppResources.Resources.DataUpdated, true);
                            }
                            else
                            {
                                MsgPopupIcone = FontAwesomeIcons.Warning;
                                MsgPopupMessage = AppResources.Resources.FaildTryAgain;
                                MsgPopupIsOpened = true;
                            }
                        }

                        // Closes the progress popup on every path that reaches this point,
                        // including after the failure message.
                        DisplayProgressPopup = false;
                    }
                    else if(UpdateButtonTitle == AppResources.Resources.AddNew)
                    {
                        DisplayProgressPopup = true;
                        // Add mode reloads the customer too, because the new address is appended
                        // to the full server record before it is sent back.
                        Customer resCustomer = await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);

                        if(resCustomer != null)
                        {
                            // A customer without an address list gets an empty one, so a first
                            // address can still be added.
                            if (resCustomer?.addresses == null)
                            {
                                resCustomer.addresses = new List<Address>();
                            }
                        }

                        if (resCustomer?.addresses != null)
                        {
                            if (string.IsNullOrEmpty(addressDetails.Postcode))
                            {
                                addressDetails.Postcode = "3000";
                            }

                            Address resAddressToUpdate = new Address();
                            resAddressToUpdate.prefix = addressDetails.AddressPrefix;
                            resAddressToUpdate.firstname = addressDetails.FirstName;
                            resAddressToUpdate.lastname = addressDetails.LastName;
                            resAddressToUpdate.telephone = CountryCode + " " + addressDetails.Telephone;
                            resAddressToUpdate.street = new List<string>() { addressDetails.Street, "", "" };
                            resAddressToUpdate.city = addressDetails.City;
                            resAddressToUpdate.region_id = addressDetails.RegionId;
                            if (addressDetails.RegionId == 0)
                            {
                                // With no zone chosen, the new address carries a fixed region
                                // object with region_id 0, unlike update mode, which sends a null
                                // region.
                                resAddressToUpdate.region = new Region { region_code = "Abha", region = "Abha", region_id = 0 };
                            }
                            resAddressToUpdate.postcode = addressDetails.Postcode;
                            // Taken from the selected country, which IsFormValid has already
                            // required to be non-null.
                            resAddressToUpdate.country_id = SelectedCountryItemData.Id;
                            resAddressToUpdate.countryId = SelectedCountryItemData.Id;

                            //Remove custom_attributes Value
                            CustomerRootObject rootObject = new CustomerRootObject();

                            // The new address has no id set here, and it is appended to the other
                            // addresses already on the customer.
                            resCustomer.addresses.Add(resAddressToUpdate);

                            if (resCustomer?.custom_attributes?.Count == 1)
                            {
                                // For a single-item list this has the same effect as the Clear
                                // call in update mode.
                                resCustomer?.custom_attributes.RemoveAt(0);
                            }

                            rootObject.customer = resCustomer;
                            var response = await _authenticationService.UpdateUserData(rootObject);
                            if (response != null && response == "OK")
                            {
                                //update session
                                await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                                DisplayProgressPopup = false;
                                await ShowSuccessMsg(AppResources.Resources.DataUpdated, true);
                            }
                            else
                            {
                                MsgPopupIcone = FontAwesomeIcons.Warning;
                                MsgPopupMessage = AppResources.Resources.FaildTryAgain;
                                MsgPopupIsOpened = true;
                            }
                        }

                        DisplayProgressPopup = false;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure, each time with the
        /// same RequiredFields message. Trim makes a value made only of whitespace count as empty,
        /// and a null addressDetails fails the first check.
        /// </summary>
        private bool IsFormValid()
        {
            if (string.IsNullOrEmpty(addressDetails?.FirstName?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            if (string.IsNullOrEmpty(addressDetails?.LastName?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            if (string.IsNullOrEmpty(addressDetails?.Telephone?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            if (SelectedCountryItemData == null)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            // A zone is required only when the country id is "SA", while for other countries the
            // zone may stay empty.
            if (SelectedCountryItemData?.Id == "SA" && SelectedZoneItemData == null)
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            if (string.IsNullOrEmpty(addressDetails?.Street?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            if (string.IsNullOrEmpty(addressDetails?.City?.Trim()))
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The id parameter is not read, because the zones come from
        /// SelectedCountryItemData.AvailableRegions. Any exception is written to the console and
        /// swallowed.
        /// </summary>
        private void LoadZoneListByCountryId(string id)
        {
            try
            {
                // The collection is emptied in place rather than replaced, so a bound list keeps
                // the same instance.
                Services.Helper.ClearObservableCollection(ZoneDataCollection);
                SelectedCountryItemData?.AvailableRegions?.ForEach(x => { ZoneDataCollection.Add(new ItemData
                                                {
                                                    Id = x?.id,
                                                    Name = x?.name
                                                });
                                            });

                // Drives whether the zone picker has items, going true only when the selected
                // country supplied at least one region.
                IsZoneDataCollectionHaveItems = false;
                if(ZoneDataCollection?.Count != 0)
                {
                    IsZoneDataCollectionHaveItems = true;
                }

                // With a stored RegionId of, for example, 12, the zone whose Id is "12" is
                // selected. When none matches, SingleOrDefault gives null.
                if (addressDetails != null)
                {
                    // When RegionId is 0, SelectedZoneItemData keeps whatever it held before this
                    // reload.
                    if (addressDetails?.RegionId != 0)
                    {
                        SelectedZoneItemData = ZoneDataCollection.SingleOrDefault(x => x.Id == addressDetails?.RegionId.ToString());
                    }
                }

                if(addressDetails != null)
                {
                    // Writes back the id of whatever zone is now selected. Convert.ToInt32 of a
                    // null string gives 0, so no selection resets RegionId to 0.
                    addressDetails.RegionId = Convert.ToInt32(SelectedZoneItemData?.Id);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }

        public ItemData SelectedCountryItemData
        {
            get => _selectedCountryItemData;
            // Setting the country also updates addressDetails.CountryId, rebuilds the zones and,
            // once addressDetails exists, fetches the dialling prefix.
            set
            {
                _selectedCountryItemData = value;
                OnPropertyChanged("SelectedCountryItemData");
                if (addressDetails != null)
                {
                    addressDetails.CountryId = SelectedCountryItemData?.Id;
                }
                LoadZoneListByCountryId(SelectedCountryItemData?.Id);
                // The lookup is skipped while addressDetails is still null, as it can be during
                // the first selection in InitializeAsync.
                if (addressDetails != null)
                {
                    // Runs the async lookup on a pool thread and blocks until it finishes, so the
                    // setter returns with CountryCode already updated.
                    var response = Task.Run(async () => await _catalogDataService.GetCountryCode(SelectedCountryItemData?.Id)).GetAwaiter().GetResult();
                    if (response != null)
                    {
                        CountryCode = "00" + response.callingCodes?[0];
                    }
                }
            }
        }

        public ItemData SelectedZoneItemData
        {
            get => _selectedZoneItemData;
            set
            {
                _selectedZoneItemData = value;
                // Setting this property also sets addressDetails.RegionId, with null becoming 0.
                if (addressDetails != null)
                {
                    addressDetails.RegionId = Convert.ToInt32(SelectedZoneItemData?.Id);
                }
                OnPropertyChanged("SelectedZoneItemData");
            }
        }

        public ObservableCollection<ItemData> CountryDataCollection
        {
            get => _countryDataCollection;
            set
            {
                _countryDataCollection = value;
                OnPropertyChanged("CountryDataCollection");
            }
        }

        public ObservableCollection<ItemData> ZoneDataCollection
        {
            get => _zoneDataCollection;
            set
            {
                _zoneDataCollection = value;
                OnPropertyChanged("ZoneDataCollection");
            }
        }

        public bool DisplayPopup
        {
            get => _displayPopup;
            set
            {
                _displayPopup = value;
                OnPropertyChanged("DisplayPopup");
            }
        }

        /// <summary>
        /// The lower-case name is the exact string raised in the change notification.
        /// </summary>
        public AddressDetails addressDetails
        {
            get => _addressDetails;
            set
            {
                _addressDetails = value;
                OnPropertyChanged("addressDetails");
            }
        }

        public bool IsGuest
        {
            get => _isGuest;
            set
            {
                _isGuest = value;
                OnPropertyChanged("IsGuest");
            }
        }

        public string UpdateButtonTitle
        {
            get => _updateButtonTitle;
            set
            {
                _updateButtonTitle = value;
                OnPropertyChanged("UpdateButtonTitle");
            }
        }

        public bool MakeDefaultAddress
        {
            get => _makeDefaultAddress;
            set
            {
                _makeDefaultAddress = value;
                OnPropertyChanged("MakeDefaultAddress");
            }
        }

        public bool IsUserLoggedIn
        {
            get => _isUserLoggedIn;
            set
            {
                _isUserLoggedIn = value;
                OnPropertyChanged("IsUserLoggedIn");
            }
        }

        public string CountryCode
        {
            get => _countryCode;
            set
            {
                _countryCode = value;
                OnPropertyChanged("CountryCode");
            }
        }

        /// <summary>
        /// Unlike the other properties, this one raises a change notification only when the value
        /// really changes.
        /// </summary>
        public string Title
        {
            get => title;
            set
            {
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        public bool IsZoneDataCollectionHaveItems
        {
            get => _isZoneDataCollectionHaveItems;
            set
            {
                _isZoneDataCollectionHaveItems = value;
                OnPropertyChanged("IsZoneDataCollectionHaveItems");
            }
        }

        public RegistrationEditViewModel(IConnectionService connectionService,
            INavigationService navigationService,
            IDialogService dialogService,
            IAuthenticationService authenticationService,
            ISettingsService settingsService,
            ICatalogDataService catalogDataService) : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;
            // The zone collection is created here because LoadZoneListByCountryId adds to it
            // without a null check, while the country collection is created in InitializeAsync.
            ZoneDataCollection = new ObservableCollection<ItemData>();
        }
        /// <summary>
        /// Navigation data picks the mode: null or "-1" starts a blank address in add mode, and any
        /// other numeric string loads that saved address in update mode. A non-numeric string makes
        /// Convert.ToInt32 throw, and this call has no handler for that.
        /// </summary>
        public async override Task InitializeAsync(object data)
        {
            Title = AppResources.Resources.AddNewAddress.ToUpper();
            DisplayProgressPopup = true;
            //Load Country List Data
            try
            {
                CountryDataCollection = new ObservableCollection<ItemData>();
                var list = await _authenticationService.GetCountryList();
                // Countries are sorted by localized name, and entries with an empty name are left
                // out.
                list?.OrderBy(x => x.full_name_locale).ToList()?
                  .ForEach(x =>
                  {
                      if (!string.IsNullOrEmpty(x.full_name_locale))
                      {
                          CountryDataCollection.Add(new ItemData
                          {
                              Id = x.id,
                              Name = x.full_name_locale,
                              AvailableRegions = x.available_regions
                          });
                      }
                  });

                // The first "SA" selection runs before addressDetails is created on a new form, so
                // its setter cannot store the country or fetch the prefix yet.
                SelectedCountryItemData = CountryDataCollection.SingleOrDefault(x=>x.Id== "SA");
                addressDetails.CountryId = "SA";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            //set data to obj
            int addressId = 0;
            UpdateButtonTitle = AppResources.Resources.AddNew;
            // Data that is not a string leaves addressId at 0 and the title at AddNew, but still
            // takes the loading branch below.
            if (data is string)
            {
                addressId = Convert.ToInt32((string)data);
                UpdateButtonTitle = AppResources.Resources.Update;
                // "-1" marks a logged-in user adding an address, and it also sets IsGuest.
                if (addressId == -1)
                {
                    IsUserLoggedIn = true;
                    UpdateButtonTitle = AppResources.Resources.AddNew;
                    IsGuest = true;
                }
            }

            // A new address starts with empty details; the preselected country is set again once
            // they exist, so its dialling prefix is looked up.
            if (addressId == -1 || data == null)
            {
                DisplayProgressPopup = false;
                addressDetails = new AddressDetails();
                SelectedCountryItemData = CountryDataCollection.SingleOrDefault(x => x.Id == "SA");
                MakeDefaultAddress = false;
            }
            else
            {
                Customer resCustomer = await _authenticationService.LoadUserProfile(Global.UserProfile?.UserToken);
                Address resAddress = null;

                // IsUserLoggedIn becomes true only when the profile has an address list. A missing
                // address leaves resAddress null, so every field below is null apart from Id,
                // RegionId 0 and Email.
                if (resCustomer?.addresses != null)
                {
                    IsUserLoggedIn = true;
                    resAddress = resCustomer?.addresses.SingleOrDefault(x => x.id == addressId);
                }

                addressDetails = new AddressDetails
                {
                    AddressPrefix = resAddress?.prefix,
                    Id = addressId,
                    FirstName = resAddress?.firstname,
                    LastName = resAddress?.lastname,
                    Telephone = resAddress?.telephone,
                    Street = resAddress?.street[0],
                    City = resAddress?.city,
                    RegionId = resAddress?.region_id ?? 0,
                    Postcode = resAddress?.postcode,
                    CountryId = resAddress?.country_id,
                    Email = resCustomer?.email
                };

                // The stored phone "0044 5551234" splits into CountryCode "0044" and Telephone
                // "5551234", and only the first two space-separated parts are kept. When
                // resAddress or its telephone is null, the comparison is null != -1, which is
                // true, so both values become null.
                if (resAddress?.telephone?.IndexOf(" ", StringComparison.Ordinal) != -1)
                {
                    addressDetails.Telephone = resAddress?.telephone?.Split(' ')?[1];
                    CountryCode = resAddress?.telephone?.Split(' ')?[0];
                }

                // The checkbox is offered only for an address that is not already the default
                // billing address; a default address is shown as checked with the option hidden.
                this.MakeDefaultAddress = true;
                if (resCustomer?.default_billing == addressDetails?.Id.ToString())
                {
                    this.addressDetails.IsDefaultAddressChecked = true;
                    this.MakeDefaultAddress = false;
                }

                // Setting the country here triggers the setter, which fetches a prefix and so
                // replaces the CountryCode split from the saved phone just above.
                if (!string.IsNullOrEmpty(addressDetails.CountryId))
                {
                    SelectedCountryItemData = CountryDataCollection.SingleOrDefault(x => x.Id == addressDetails.CountryId);
                }
                else
                {
                    // Without a stored country, "SA" is selected and also written into
                    // addressDetails.
                    SelectedCountryItemData = CountryDataCollection.SingleOrDefault(x => x.Id == "SA");
                    addressDetails.CountryId = "SA";
                }

                DisplayProgressPopup = false;
            }
        }
    }

}
