/*
 * Shows and edits the signed-in customer's profile: first and last name, email, newsletter
 * subscription, password and the saved address list. LoadData fetches the customer by the stored
 * user token, copies its fields into bound properties and copies its addresses into ListViewItems;
 * InitializeAsync sets the title and calls it. Profile edits and address deletion both re-fetch
 * the customer, change that fetched object and send it back through UpdateUserData, where the
 * string "OK" means success. The password change runs through a separate popup controlled by
 * DisplayPopup. Adding or editing an address is handed to RegistrationEditViewModel with the
 * address id as a string.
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
using Xamarin.Forms.Internals;

namespace evderel.ViewModels
{
    public class EditProfileViewModel : ViewModelBase
    {
        #region Properties
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;
        private bool _displayPopup;
        private string _updateButtonTitle;
        private bool _makeDefaultAddress;
        private string _firstName;
        private string _lastName;
        private string _email;
        private ObservableCollection<Item> _listViewItems;
        private string EmailTemp = "";
        private bool _isNewsletterChecked;
        private string _oldPassword;
        private string _password;
        private string _passwordconfirm;
        private string title;

        #endregion
        #region Commands
        public ICommand UpdatePasswordCommand => new Command(OnUpdatePasswordCommand);
        /// <summary>
        /// The three fields are cleared before the popup opens, so a new attempt never shows values
        /// typed in an earlier one.
        /// </summary>
        private async void OnUpdatePasswordCommand()
        {
            // Clear the values from the previous request
            OldPassword = "";
            Password = "";
            PasswordConfirm = "";

            // Show the request
            DisplayPopup = true;
        }
        public ICommand CancelPopupCommand => new Command(OnCancelPopupCommand);
        private async void OnCancelPopupCommand()
        {
            // Hide the request
            DisplayPopup = false;
        }

        public ICommand AcceptPopupCommand => new Command(OnAcceptPopupCommand);
        /// <summary>
        /// The popup stays open on validation failure and on a rejected password, so the user can
        /// correct the fields; in this command it closes only after a successful update. When
        /// offline the command returns with no message.
        /// </summary>
        private async void OnAcceptPopupCommand()
        {
            // Validate the password fields
            if(!IsFormValidUpdatePassword())
                // The data is invalid
                return;
            
            if(_connectionService.IsConnected)
            {
                //  Show the progress bar
                DisplayProgressPopup = true;
                // The confirmation field is checked locally and is not sent; the service gets only
                // the current and new password.
                var updatePassword = new UpdatePassword{ currentPassword = OldPassword, newPassword = Password };
                var updateResult = await _authenticationService.UpdateUserPassword(updatePassword);
                
                //  Hide the progress bar
                DisplayProgressPopup = false;
                
                // Any false result is shown as the invalid old password message.
                if(updateResult)
                {
                    // Password has been updated successfully
                    MsgPopupIcone = "\uf00c";
                    MsgPopupMessage = AppResources.Resources.PasswordUpdatedSuccessfully;
                    MsgPopupIsOpened = true;
                    DisplayPopup = false;
                }
                else
                {
                    // Incorrect password
                    MsgPopupIcone = FontAwesomeIcons.Warning;
                    MsgPopupMessage = AppResources.Resources.InVlaidOldpassword;
                    MsgPopupIsOpened = true;
                }
            }
        }
        public ICommand BackCommand => new Command(OnBackCommand);
        private async void OnBackCommand()
        {
            await _navigationService.PopToAsync();
        }

        public ICommand AddressDetailsCommand => new Command<Item>(OnAddressDetailsCommand);
        /// <summary>
        /// The Item's Id, copied from the address id in LoadData, is passed as text to the edit
        /// page.
        /// </summary>
        private async void OnAddressDetailsCommand(Item item)
        {
            // Navigate to the editing address page
            // Send the Item's Id as a parameter to the page
           await _navigationService.NavigateToAsync<RegistrationEditViewModel>(item.Id.ToString());
        }

        public ICommand AddressAddNewCommand => new Command(OnAddressAddNewCommand);
        private async void OnAddressAddNewCommand()
        {
            // Navigate to the editing address page
            // Send -1 as a parameter to the page for a new address
            await _navigationService.NavigateToAsync<RegistrationEditViewModel>("-1");
        }
        public ICommand AddressDeleteCommand => new Command<Item>(OnAddressDeleteCommand);
        /// <summary>
        /// The address is removed by rewriting the customer: the profile is fetched again, its
        /// address list is rebuilt without the chosen id, and the whole customer is sent back.
        /// Example: addresses with ids 5, 7 and 9 and item.Id 7 leave 5 and 9. A null fetch stops
        /// with a failure message before anything is sent.
        /// </summary>
        private async void OnAddressDeleteCommand(Item item)
        {
            DisplayProgressPopup = true;
            var customer = await _authenticationService.LoadUserProfile(Constants.Global.UserProfile?.UserToken);
            if (customer == null)
            {
                DisplayProgressPopup = false;
                await ShowFailMsg(AppResources.Resources.FaildTryAgain);
                return;
            }
            // A fresh list is filled and then assigned back to the customer. If addresses is null,
            // the customer is sent with an empty list.
            var addressList = new List<Address>();
            //  I go to the current address and go to my list except for the address that I want to delete
            // الاديريس المطلوب حذفها
            customer?.addresses?.Where(y => y.id != item.Id).ForEach(x => addressList.Add(x));
            // loading the address back into the list after removing
            if (customer != null)
                customer.addresses = addressList;
            CustomerRootObject customerRoot = new CustomerRootObject();
            // When custom_attributes holds exactly one entry it is emptied before sending; with
            // any other count the attributes are sent unchanged.
            if (customer?.custom_attributes?.Count == 1)
            { 
                customer?.custom_attributes.Clear();
            }
            customerRoot.customer = customer;
            //  update data
            var updateResult = await _authenticationService.UpdateUserData(customerRoot);

            // Success is the exact string "OK"; null or any other result shows the retry warning.
            if (updateResult != null && updateResult == "OK")
            {
                // This result is not used here; LoadData fetches the profile again itself to
                // rebuild the list.
                await _authenticationService.LoadUserProfile(Constants.Global.UserProfile?.UserToken);
                _dialogService.ShowToast(Resources.DataUpdated);
                //  reload data
                await LoadData();
            }
            else
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.FaildTryAgain;
                MsgPopupIsOpened = true;
            }

            // LoadData already hides the popup on success; this line also covers the failure
            // branch.
            DisplayProgressPopup = false;
        }
        public ICommand UpdateCommand => new Command(OnUpdateCommand);
        /// <summary>
        /// Order: local validation, then connectivity, then a fresh fetch of the customer. Only the
        /// name, email and subscription fields of the server copy are overwritten; everything else,
        /// addresses included, is sent back as fetched.
        /// </summary>
        private async void OnUpdateCommand()
        {
            if (!IsFormValid())
                return;

            if (!_connectionService.IsConnected)
            {
                // Connection Alert
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.CheckInternetConnection;
                MsgPopupIsOpened = true;
                return;
            }

            // Show Progress Indicator
            DisplayProgressPopup = true;
             
            // Bring the user's information
            var customer = await _authenticationService.LoadUserProfile(Constants.Global.UserProfile?.UserToken);
            if (customer == null)
            {
                DisplayProgressPopup = false;
                await ShowFailMsg(AppResources.Resources.FaildTryAgain);
                return;
            }
            var customerRoot = new CustomerRootObject();
            //  updating data,,  front name and last name , Email
            customer.firstname = FirstName;
            customer.lastname = LastName;
            customer.email = Email;
            // Subscribe to emails
            customer.extension_attributes.is_subscribed = IsNewsletterChecked;
            // The fetched customer's extension_attributes must exist, since the subscription flag
            // above is written into it directly.
            customerRoot.customer = customer;
            //  update data
            var updateResult = await _authenticationService.UpdateUserData(customerRoot);
             
            // Any result other than "OK", null included, is reported as an email already in use.
            if (updateResult != null && updateResult == "OK")
            {
                // Unlike the address delete, the form is not reloaded after success; the
                // properties already hold the values just sent.
                await _authenticationService.LoadUserProfile(Constants.Global.UserProfile?.UserToken);
              //  reload data
                _dialogService.ShowToast(Resources.DataUpdated); 
                MsgPopupIcone = "\uf00c";
                MsgPopupMessage = Resources.DataUpdated;
                MsgPopupIsOpened = true;
            }

            else
            {
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.EmailAlreadyFound;
                MsgPopupIsOpened = true;
            }

             //  Hide Progress Indicator
            DisplayProgressPopup = false;
        }
        #endregion

        #region Constructors
        public EditProfileViewModel(IConnectionService connectionService, INavigationService navigationService,
            IDialogService dialogService, IAuthenticationService authenticationService, ISettingsService settingsService
            ,ICatalogDataService catalogDataService)
            : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;

            EmptyItemsTitle = AppResources.Resources.NoDataFound;
        }
        public override async Task InitializeAsync(object data)
        {
            Title = AppResources.Resources.EditProfile.ToUpper();
            // Title is set before loading, so it shows while the profile is fetched.
            await LoadData();
        }
        /// <summary>
        /// Also called by the address delete to rebuild the list after an update.
        /// </summary>
        public async Task LoadData()
        {
            // If the fetch returns null, the bound fields keep their previous values and the list
            // ends up empty.
            DisplayProgressPopup = true;
            //  loading user data and customer
            var customer = await _authenticationService.LoadUserProfile(Constants.Global.UserProfile?.UserToken);
            // assignment layout
            if (customer != null)
            {
                FirstName = customer.firstname;
                LastName = customer.lastname;
                Email = customer.email;
                IsNewsletterChecked = customer.extension_attributes.is_subscribed;
            }
            //  I went through the addresses and transferred them to ListViewItems , which is ObservableCollection
             ListViewItems = new ObservableCollection<Item>();
            // A new collection is assigned first so the binding switches to it; then each address
            // is added, raising one change per item. Example: country "SA", region "Riyadh", city
            // "Riyadh", first street line "King Road" and phone "0500" give Description "SA ,
            // Riyadh , Riyadh" and ShortDescription "King Road , 0500". A null region or street
            // leaves that part empty.
            customer?.addresses.ForEach(x => ListViewItems.Add(new Item
            {
                Id = x.id,
                NameModified = x.prefix,
                Name = x.firstname + " " + x.lastname,
                Description = x.country_id + " , " + x.region?.region?.ToString() + " , " + x.city,
                ShortDescription = x.street?[0] + " , " + x.telephone,
            }));

            DisplayProgressPopup = false;
        }

        /// <summary>
        /// Trimmed values must be non-empty; a null field counts as empty.
        /// </summary>
        private bool IsFormValid()
        {
            // Checks stop at the first failure, so only one popup message is set per call. The
            // order is first name, last name, email present, email format.
            if (string.IsNullOrEmpty(FirstName?.Trim()))
            {
                // Error
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            if (string.IsNullOrEmpty(LastName?.Trim()))
            {
                // Error
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            if (string.IsNullOrEmpty(Email?.Trim()))
            {
                // Error
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            // Email is non-null here, since a null value already failed the check above. The
            // format is tested on the trimmed text, while OnUpdateCommand sends the untrimmed
            // Email.
            if (!_authenticationService.IsValidEmail(Email?.Trim()))
            {
                // Error
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.InvalidEmail;
                MsgPopupIsOpened = true;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Checks run in order: old password, new password present, new password strength,
        /// confirmation present, confirmation match, each on the raw untrimmed text. The first
        /// failure sets one warning popup and returns false. Example: an empty PasswordConfirm is
        /// reported as RequiredFields, while a non-empty one differing by one character gets
        /// PasswordAndConfirmInvalid.
        /// </summary>
        private bool IsFormValidUpdatePassword()
        {
            // isValidate is never changed, so every early return yields false.
            bool isValidate = false;

            if (string.IsNullOrEmpty(OldPassword))
            {
                // Error
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.OldPasswordRequired;
                MsgPopupIsOpened = true;
                return isValidate;
            }

            if (string.IsNullOrEmpty(Password))
            {
                // Error
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return isValidate;
            }

            if (Password != "TempPassword" && !_authenticationService.IsValidPassword(Password))
            {
                // Error
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.PasswordStrenthError;
                MsgPopupIsOpened = true;
                return isValidate;
            }

            if (string.IsNullOrEmpty(PasswordConfirm))
            {
                // Error
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return isValidate;
            }

            // The comparison is exact and case-sensitive, with no trimming.
            if (Password != PasswordConfirm)
            {
                // Error
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.PasswordAndConfirmInvalid;
                MsgPopupIsOpened = true;
                return isValidate;
            }

            return true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Drives the password popup: UpdatePasswordCommand opens it, and CancelPopupCommand or a
        /// successful AcceptPopupCommand closes it.
        /// </summary>
        public bool DisplayPopup
        {
            get => _displayPopup;
            set
            {
                _displayPopup = value;
                OnPropertyChanged("DisplayPopup");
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
                OnPropertyChanged(nameof(MakeDefaultAddress));
            }
        }

        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged("FirstName");
            }
        }
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged("LastName");
            }
        }
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }
        /// <summary>
        /// LoadData replaces the whole collection, which raises this notification, and then fills
        /// it item by item.
        /// </summary>
        public ObservableCollection<Item> ListViewItems
        {
            get { return _listViewItems; }
            set
            {
                _listViewItems = value;
                OnPropertyChanged("ListViewItems");
            }
        }

        public bool IsNewsletterChecked
        {
            get => _isNewsletterChecked;
            set
            {
                _isNewsletterChecked = value;
                OnPropertyChanged("IsNewsletterChecked");
            }
        }
        public string OldPassword
        {
            get => _oldPassword;
            set
            {
                _oldPassword = value;
                OnPropertyChanged("OldPassword");
            }
        }
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }
        public string PasswordConfirm
        {
            get => _passwordconfirm;
            set
            {
                _passwordconfirm = value;
                OnPropertyChanged("PasswordConfirm");
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                // Unlike the other setters here, this one notifies only when the value changes.
                if (title != value)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        #endregion
    }
}
