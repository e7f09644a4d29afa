/*
 * Collects name, email, phone and message from a contact form and sends them to the catalog
 * service as a ContactUsRequest. The send command checks connectivity, validates the fields in a
 * fixed order, shows a progress popup during the call and reports success or failure with a
 * message. Each validation failure opens a warning popup and stops the send. The four bound
 * properties are the only inputs, and they raise change notifications on every set.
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
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace evderel.ViewModels
{
    public class ContactUsViewModel : ViewModelBase
    {
        #region Properties
        private readonly ICatalogDataService _catalogDataService;
        private IAuthenticationService _authenticationService;
        private string _message;
        private string _name;
        private string _phone;
        private string _email;
        #endregion
        #region Commands
        public ICommand SendCommand => new Command(OnSendCommand);
        /// <summary>
        /// Connectivity is checked before the try block. From there on, the finally block hides the
        /// progress popup on every exit, including validation failures, the success return and
        /// exceptions.
        /// </summary>
        private async void OnSendCommand()
        {
            // Check if the application is connected to the internet
            if (!await IsConnected())
                return;

            try
            {
                // Check if the input fields are valid
                if (!await IsFormValid())
                    return;

                // Show a progress indicator to indicate that the request is being processed
                DisplayProgressPopup = true;

                // Fields are sent exactly as typed; the email is trimmed only for the format
                // check, not here.
                var request = new ContactUsRequest
                {
                    contactForm_name = Name,
                    contactForm_email = Email,
                    contactForm_telephone = Phone,
                    contactForm_comment = Message
                };

                // Send the request to the data catalog service
                var response = await _catalogDataService.ContactUs(request);

                // Check if the request was successful
                if (response?.message != null)
                {
                    await ShowSuccessMsg(AppResources.Resources.ContactUsSuccss, true);
                    return;
                }

                // Reached when the response is null or its message is null; both count as failure.
                await ShowFailMsg(AppResources.Resources.ContactUSFailed, false);
            }
            catch (Exception exception)
            {
                // Exceptions from validation, request building or the service call are passed to
                // the base handler and written to the console; the finally block still hides the
                // popup.
                HandleException(exception);
                Console.WriteLine(exception);
                return;
            }
            finally
            {
                // Hide the progress indicator
                DisplayProgressPopup = false;
            }
        }
        #endregion
        #region Constructors
        public ContactUsViewModel(IConnectionService connectionService, INavigationService navigationService,
            IAuthenticationService authenticationService, ICatalogDataService catalogDataService, 
            IDialogService dialogService)
            : base(connectionService, navigationService, dialogService)
        {
            _authenticationService = authenticationService;
            _catalogDataService = catalogDataService;

            // The title is set once here, from the resource culture current at construction.
            Title = AppResources.Resources.menuContactUs.ToUpper();
        }

        // Initialize method to be called after constructing the ViewModel
        public override async Task InitializeAsync(object data)
        {

        }

        /// <summary>
        /// Checks run in order: name, email present, email format, phone, message. The first
        /// failure sets one warning popup, closes the progress popup and returns false. Emptiness
        /// is tested on the raw text, so a value of only spaces passes; only the email is trimmed,
        /// and only for the format check. Example: with Name set and Email empty, the popup shows
        /// RequiredFields and phone and message are never checked.
        /// </summary>
        private async Task<bool> IsFormValid()
        {
            // Check if the name is empty
            if (string.IsNullOrEmpty(Name))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            // Check if the email is empty
            if (string.IsNullOrEmpty(Email))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            // Check if the email is valid
            if (!_authenticationService.IsValidEmail(Email.Trim()))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.InvalidEmail;
                MsgPopupIsOpened = true;
                return false;
            }

            // Check if the phone number is empty
            if (string.IsNullOrEmpty(Phone))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            // Check if the message is empty
            if (string.IsNullOrEmpty(Message))
            {
                DisplayProgressPopup = false;
                MsgPopupIcone = FontAwesomeIcons.Warning;
                MsgPopupMessage = AppResources.Resources.RequiredFields;
                MsgPopupIsOpened = true;
                return false;
            }

            // Return true if all the form fields are valid
            return true;
        }
        private async Task LoadData()
        {

        }
        #endregion
        #region Properties
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Phone
        {
            get => _phone;
            set
            {
                _phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }


        }
        #endregion
    }
}
