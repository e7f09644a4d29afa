/*
 * Address holds one customer address: recipient names, contact details, street lines, region and
 * country codes, default shipping and billing flags, and extra attributes. Only email, telephone,
 * fullname and address raise PropertyChanged when set, so UI bound to any other member is not
 * refreshed by assigning it. For those members, outside code calls RaisedOnPropertyChanged with
 * the member name after assigning.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using evderel.Annotations;

namespace evderel.Models
{
	public class Address : INotifyPropertyChanged
	{
		/// <summary>
		/// These are public fields, not properties. Json.NET still serializes them, but they never
		/// raise PropertyChanged and cannot be property-binding targets.
		/// </summary>
		public string method_code;
		public string carrier_code;
		/// <summary>
		/// Backing fields for the four notifying properties. Writing them directly skips the change
		/// event.
		/// </summary>
		private string _email;
		private string _telephone;
	    private string _fullname;
        private string _address;


        #region region_code - Eyaletin kodu

        public string region_code { get; set; }

        #endregion  


        #region email - Alıcı email'i

        public string email
        {
            get { return _email; }
            set
            {
                // The value is stored before the event is raised, so handlers that read email
                // already see the new value.
                _email = value;
                OnPropertyChanged("email");
            }
        }

        #endregion


        #region id - Adresin id'si

        public int id { get; set; }

        #endregion

        #region customer_id - Magento sistemindeki üye kimliği
        public int customer_id { get; set; }
        #endregion

		#region region - Eyalet bilgisi
		public Region region { get; set; }
		#endregion
		
		#region region_id - Eyaletin id'si
		public int region_id { get; set; }
		#endregion
		
		#region country_id - Ülke kimliği
		public string country_id { get; set; }
		#endregion

        #region countryId - Ülke kimliği
        /// <summary>
        /// countryId and country_id are separate auto-properties. Setting one leaves the other
        /// unchanged.
        /// </summary>
        public string countryId { get; set; }
        #endregion


        #region street - Caddeler
        /// <summary>
        /// This has no initializer, so it stays null until it is assigned or deserialized.
        /// </summary>
        public List<string> street { get; set; }
        #endregion

        #region company - Firma
        public string company { get; set; }
        #endregion

        #region telephone - Telefon numarası
        public string telephone
        {
            get { return _telephone; }
            set
            {
                _telephone = value;
                OnPropertyChanged("telephone");
            }
        }
        #endregion

        #region fax - Faks numarası
        public string fax { get; set; }
        #endregion
        
        #region postcode - Posta kodu
        public string postcode { get; set; }
        #endregion
		
        #region city - Şehir
		public string city { get; set; }
		#endregion

        #region fullname - Alıcı ad ve soyadı.
        public string fullname
        {
            get { return _fullname; }
            set
            {
                _fullname = value;
                OnPropertyChanged("fullname");
            }
        }
        #endregion

        #region address - Adres
        public string address
        {
            get { return _address; }
            set
            {
                _address = value;
                OnPropertyChanged("address");
            }
        }
        #endregion

        #region firstname - Alıcı adı
        public string firstname { get; set; }
		#endregion
		
		#region lastname - Alıcı soyadı
		public string lastname { get; set; }
		#endregion
		
		#region middlename - Alıcı ikinci ismi
		public string middlename { get; set; }
		#endregion
		
		#region prefix - Alıcı ön eki
		public string prefix { get; set; }
		#endregion
		
		#region suffix - Alıcı son eki
		public string suffix  { get; set; }
		#endregion
		
		#region vat_id - Vergi numarası
		public string vat_id { get; set; }
		#endregion
		
		#region default_shipping - Default gönderim adresi doğru-yanlış
		/// <summary>
		/// A bool with no initializer, so it is false unless set.
		/// </summary>
		public bool default_shipping { get; set; }
		#endregion
		
		#region default_billing - Default fatura adresi doğru-yanlış
		public bool default_billing { get; set; }
		#endregion

		#region custom_attributes - Ek alanlar
		/// <summary>
		/// Null until assigned; no empty list is created here.
		/// </summary>
		public List<CustomAttribute> custom_attributes { get; set; }
        #endregion



        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers, the null-conditional call does nothing. propertyName defaults
            // to the calling member's name, so setters could omit the argument.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Public counterpart of OnPropertyChanged. The caller must pass the exact property name,
        /// for example "city", to refresh a binding on a non-notifying member.
        /// </summary>
        public void RaisedOnPropertyChanged(string _PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(_PropertyName));
            }
        }

    }
}
