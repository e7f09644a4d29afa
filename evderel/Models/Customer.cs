/*
 * Data shapes for customer accounts. Customer, UpdatePassword, ResetCustomerPassword and Country
 * keep the lower-case, underscored names of the store's payloads. UserProfile and AddressDetails
 * use the app's own names. User is empty. Only AddressDetails raises PropertyChanged, and only for
 * Telephone, so changes to its other properties never reach a binding.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace evderel.Models
{
    /// <summary>
    /// Magento customer. default_billing and default_shipping hold address ids as strings.
    /// </summary>
    public class Customer
    {
        public int id { get; set; }
        public int group_id { get; set; }
        public string email { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public int website_id { get; set; }
        /// <summary>
        /// These address ids are strings, so they must be parsed before they can be compared with
        /// an int id.
        /// </summary>
        public string default_billing { get; set; }
        public string default_shipping { get; set; }
        public List<Address> addresses { get; set; }
        public ExtensionAttributes extension_attributes { get; set; }
        public List<CustomAttribute> custom_attributes { get; set; }
    }

    /// <summary>
    /// The signed-in customer as the app keeps it between runs.
    /// </summary>
    public class UserProfile
    {
        public int UserId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string UserToken { get; set; }
        public string QuoteID { get; set; }
    }

    public class User
    {
    }

    public class UpdatePassword
    {
        public string currentPassword { get; set; }
        public string newPassword { get; set; }
    }

    public class ResetCustomerPassword
    {
        public string email { get; set; }
        public string template { get; set; }
        public int websiteId { get; set; }
    }

    public class Country
    {
        public string id { get; set; }
        public string two_letter_abbreviation { get; set; }
        public string full_name_locale { get; set; }
        public string full_name_english { get; set; }
        public List<AvailableRegion> available_regions { get; set; }
    }

    /// <summary>
    /// callingCodes is a list, so one country can have several codes, and code that shows a single
    /// code has to pick one.
    /// </summary>
    public class CountryCodeResult
    {
        public string name { get; set; }
        public List<string> callingCodes { get; set; }
    }

    /// <summary>
    /// The address form's values, before they are copied into a Magento address. The telephone is
    /// split from its calling code after the form shows it, so its change is announced.
    /// </summary>
    public class AddressDetails : INotifyPropertyChanged
    {
        /// <summary>
        /// This backing field lets the Telephone setter raise PropertyChanged. The event fires on
        /// every set, even when the value has not changed.
        /// </summary>
        private string _telephone;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        public string AddressPrefix { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Telephone
        {
            get => _telephone;
            set
            {
                _telephone = value;
                // When nothing has subscribed, the null-conditional call skips the event and the
                // value is simply stored.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Telephone)));
            }
        }
        public string Email { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Postcode { get; set; }
        public string CountryId { get; set; }
        public int RegionId { get; set; }
        public bool IsDefaultAddressChecked { get; set; }
    }
}
