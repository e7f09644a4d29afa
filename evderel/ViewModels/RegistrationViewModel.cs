/*
 * Collects the sign-up form, checks it, creates a store customer account, then signs the new user
 * in and loads their profile. The view's fields are held in properties whose setters raise change
 * notifications. RegisterCommand runs OnRegister, which checks connectivity, shows the progress
 * popup and calls IsFormValid. It then builds the request objects from the property values and
 * calls the authentication service to register, sign in and load the profile, in that order. A
 * full success sets the global logged-in and return-to-cart flags, and every path inside the try
 * block hides the progress popup in its finally block.
 */
using evderel.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using evderel.Contracts.Services.General;
using evderel.Contracts.Services.Data;
using evderel.AppResources;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using Newtonsoft.Json;
using evderel.Constants;
using evderel.Utility;
using Newtonsoft.Json.Linq;
using evderel.Services;
using evderel.MagentoModels;

namespace evderel.ViewModels
{
    public class RegistrationViewModel : ViewModelBase
    {
        /// <summary>
        /// Does the email and password checks, the account creation, the sign-in and the profile
        /// load; assigned once in the constructor.
        /// </summary>
        private readonly IAuthenticationService _authenticationService;
        private readonly ISettingsService _settingsService;
        private readonly ICatalogDataService _catalogDataService;

     

        /// <summary>
        /// The getter builds a new Command on each read. OnRegister is async void, so nothing
        /// awaits it, and its failures are handled by the try/catch inside it.
        /// </summary>
        public ICommand RegisterCommand => new Command(OnRegister);

        private async void OnRegister()
        {
            // This runs before the try block, so an offline attempt never shows the progress popup
            // or runs validation.
            if (!await IsConnected()) return;
          

            try
            {
                // Shown before validation because IsFormValid may call the server for the email
                // check. IsFormValid hides the popup itself on a failure, and the finally block
                // hides it on every other path.
                DisplayProgressPopup = true;

                // An early return here still runs the finally block.
                if (!await IsFormValid())
                    return;

                // The newsletter choice travels as extension_attributes.is_subscribed; it starts
                // as true from the constructor unless the user changes it.
                evderel.Models.ExtensionAttributes extensionAttributes = new Models.ExtensionAttributes() { is_subscribed = IsNewsletterChecked };
                // Email has already been trimmed and written back by IsFormValid, so the trimmed
                // value is sent.
                evderel.Models.Customer customer = new evderel.Models.Customer() { firstname = FirstName, lastname = LastName, email = Email, extension_attributes = extensionAttributes };
                // The password goes beside the customer object in the root object, not inside it.
                evderel.MagentoModels.CustomerRootObject customerRootObject = new evderel.MagentoModels.CustomerRootObject() { customer = customer, password = Password };
                                
                // A null result means the account was not created. No sign-in is attempted then,
                // and the failure message is shown once, in the else branch below.
                CreateNewCustomerResult createNewCustomerResult = await _authenticationService.Register(customerRootObject);

                string userToken = "";
                if (createNewCustomerResult != null)
                {
                     // The sign-in is awaited, so the UI thread stays free until the token comes
                     // back. The userToken stays an empty string when registration failed.
                     userToken = await _authenticationService.AuthenticateUser(Email, Password);
                }
                else
                {
                    // Leaves before the token check; the finally block still hides the progress
                    // popup.
                    await ShowFailMsg(AppResources.Resources.FaildTryAgain, false);
                    return;
                }

                // Double quotes are stripped before the emptiness test and before use. A token
                // returned as "abc" with quotes is sent on as abc, and a reply made only of quote
                // characters counts as a failed sign-in.
                if (createNewCustomerResult != null && !String.IsNullOrEmpty(userToken.Replace("\"", "")))
                {
                    // The logged-in flag below is set only after the profile load completes
                    // without throwing; an exception skips both flags and the success message.
                    await _authenticationService.LoadUserProfile(userToken.Replace("\"", ""));
                    GlobalResources.Current.IsUserLoggedIn = true;
                    // Set together with IsUserLoggedIn; both stay unchanged on every failure path.
                    Global.IsComeFromRegisterToGoToCart = true;
                    // Shown only after the profile is loaded and both flags are set.
                    await ShowSuccessMsg(AppResources.Resources.RegisteredSuccessfully, true);
                }
                else
                {
                    // Reached when the account was created but the sign-in gave no usable token,
                    // so the new account exists without a signed-in session.
                    await ShowFailMsg(AppResources.Resources.FaildTryAgain, false);
                    return;
                }
            
            }
            catch (Exception ex)
            {
                // Any exception, including one from the sign-in call, ends here. The
                // finally block still hides the progress popup.
                HandleException(ex);
                // Also written to the console after the base class handler has run.
                Console.WriteLine(ex);
            }
            finally
            {
                DisplayProgressPopup = false;
            }
        }
        #region Constructor

        /// <summary>
        /// Stores the services and sets the form's starting state: the newsletter box ticked, and
        /// the title set to the localized RegisterNow text in upper case under the current culture.
        /// </summary>
        public RegistrationViewModel(
            IConnectionService connectionService,
            INavigationService navigationService,
            IDialogService dialogService,
            IAuthenticationService authenticationService,
            ISettingsService settingsService,
            ICatalogDataService catalogDataService)
            : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _settingsService = settingsService;
            _catalogDataService = catalogDataService;

            IsNewsletterChecked = true;
            Title = AppResources.Resources.RegisterNow.ToUpper();

        }
        /// <summary>
        /// The checks run in a fixed order, and the first failure sets the popup message and
        /// returns false. Email is trimmed first, so its format, availability, the new account and
        /// the sign-in all use the trimmed value. The availability check is the only one that calls the
        /// server, so it runs only after the cheaper local checks on name and email format have
        /// passed.
        /// </summary>
        private async Task<bool> IsFormValid()
        {
            // Never changes. Every failed check returns false directly, so reaching the end means
            // all checks passed.
            var bResult = true;

            // Only null or empty fails; a name made of spaces passes this check.
            if (String.IsNullOrEmpty(FirstName))
            {
                // Each failure branch hides the progress popup and opens the message popup with a
                // warning icon and a text for the rule that failed.
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            if (String.IsNullOrEmpty(LastName))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            if (String.IsNullOrEmpty(Email))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            Email = Email.Trim();
            if (!_authenticationService.IsValidEmail(Email.Trim()))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.InvalidEmail;
                MsgPopupIsOpened = true;
                return false;
            }

            // This check calls the server. A taken address stops validation before any password
            // check, so password errors appear only once the email is known to be free.
            if (!await _authenticationService.IsEmailAvailable(Email))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.EmailAlreadyFound;
                MsgPopupIsOpened = true;
                return false;
            }

            // The password is not trimmed, so leading and trailing spaces count as part of it.
            if (String.IsNullOrEmpty(Password))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            // The strength rules are applied by the authentication service; a failure shows the
            // password strength message.
            if (!_authenticationService.IsValidPassword(Password))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.PasswordStrenthError;
                MsgPopupIsOpened = true;
                return false;
            }

            if (String.IsNullOrEmpty(PasswordConfirm))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }
            // String inequality is an ordinal, case-sensitive comparison, so "Abc" and "abc" do
            // not match.
            if (Password != PasswordConfirm)
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.PasswordAndConfirmInvalid;
                MsgPopupIsOpened = true;
                return false;
            }

            return bResult;

        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Read into is_subscribed when the customer is built; the constructor sets it to true.
        /// </summary>
        private bool _isNewsletterChecked;
        public bool IsNewsletterChecked 
        {
            get
            {
                return _isNewsletterChecked;
            }
            set 
            {
                _isNewsletterChecked = value;
                OnPropertyChanged(nameof(IsNewsletterChecked));
            }
        }

        /// <summary>
        /// Like every property below, the setter raises PropertyChanged even when the new value
        /// equals the old one.
        /// </summary>
        private string _firstName;
        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }
        private string _lastName;
        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }
        private string _userName;
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        private string _password;
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        private string _passwordconfirm;
        public string PasswordConfirm
        {
            get
            {
                return _passwordconfirm;
            }
            set
            {
                _passwordconfirm = value;
                OnPropertyChanged(nameof(PasswordConfirm));
            }
        }
        /// <summary>
        /// Separate from PasswordConfirm; IsFormValid compares Password only with PasswordConfirm.
        /// </summary>
        private string _confirmPassword;
        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                _confirmPassword = value;
                OnPropertyChanged(nameof(ConfirmPassword));
            }
        }

        /// <summary>
        /// IsFormValid writes the trimmed value back here, so a PropertyChanged for Email is raised
        /// during validation.
        /// </summary>
        private string _email;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        private string _mobileNumber;
        public string MobileNumber
        {
            get
            {
                return _mobileNumber;
            }
            set
            {
                _mobileNumber = value;
                OnPropertyChanged(nameof(MobileNumber));
            }
        }
        private string _address;
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                OnPropertyChanged(nameof(Address));
            }
        }
        private string _block;
        public string Block
        {
            get
            {
                return _block;
            }
            set
            {
                _block = value;
                OnPropertyChanged(nameof(Block));
            }
        }
        private string _street;
        public string Street
        {
            get
            {
                return _street;
            }
            set
            {
                _street = value;
                OnPropertyChanged(nameof(Street));
            }
        }
        private string _code;
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        private string _building;
        public string Building
        {
            get
            {
                return _building;
            }
            set
            {
                _building = value;
                OnPropertyChanged(nameof(Building));
            }
        }


        private string _phoneNumber;
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }

        private string _latitude;
        public string Latitude
        {
            get
            {
                return _latitude;
            }
            set
            {
                _latitude = value;
                OnPropertyChanged(nameof(Latitude));
            }
        }

        private string _longitude;
        public string Longitude
        {
            get
            {
                return _longitude;
            }
            set
            {
                _longitude = value;
                OnPropertyChanged(nameof(Longitude));
            }
        }



        #endregion
    }
}
