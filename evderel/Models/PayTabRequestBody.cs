/*
 * Models the payment page exchange. PayTabPageData carries the request, and PayTabPageResult
 * carries result, response_code and payment_url back. VerifyPaymentData holds what is needed to
 * check a payment by its payment_reference. MakePaymentNetResponse pairs a success flag with a
 * url. Every member of PayTabPageData is a string, amounts and quantities included, so numbers
 * must be formatted before they are set. p_id and sucees are the only non-string members in this
 * file.
 */
namespace evderel.Models
{
    public class MakePaymentNetResponse
    {
        /// <summary>
        /// A public field rather than a property, so code that enumerates only properties, such as
        /// data binding or property reflection, does not see it.
        /// </summary>
        public bool sucees;
        public string url { get; set; }
    }

    public class PayTabPageResult
    {
        public string result { get; set; }
        public string response_code { get; set; }
        public string payment_url { get; set; }
        /// <summary>
        /// merchant_email, secret_key and order_id are fields, while the other members are
        /// properties. Anything that walks only properties skips these three.
        /// </summary>
        public string merchant_email;
        public string secret_key;
        public string order_id;
        public int p_id { get; set; }
    }

    public class VerifyPaymentData
    {
        public string merchant_email { get; set; }
        public string secret_key { get; set; }
        /// <summary>
        /// Identifies which payment to check, and it is sent together with the merchant_email and
        /// secret_key above.
        /// </summary>
        public string payment_reference { get; set; }
    }
    /// <summary>
    /// The pay page request. It is posted as form fields named after these properties.
    /// </summary>
    public class PayTabPageData
    {
        public string merchant_email { get; set; }
        public string secret_key { get; set; }
        public string site_url { get; set; }
        public string return_url { get; set; }
        public string title { get; set; }
        public string cc_first_name { get; set; }
        public string cc_last_name { get; set; }
        public string cc_phone_number { get; set; }
        public string phone_number { get; set; }
        public string email { get; set; }
        public string products_per_title { get; set; }
        /// <summary>
        /// unit_price, quantity, other_charges, amount and discount are all text, so the caller
        /// decides their number format and decimal separator.
        /// </summary>
        public string unit_price { get; set; }
        public string quantity { get; set; }
        public string other_charges { get; set; }
        public string amount { get; set; }
        public string discount { get; set; }
        public string currency { get; set; }
        public string reference_no { get; set; }
        public string ip_customer { get; set; }
        public string ip_merchant { get; set; }
        public string billing_address { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string postal_code { get; set; }
        public string country { get; set; }
        public string shipping_first_name { get; set; }
        public string shipping_last_name { get; set; }
        public string address_shipping { get; set; }
        public string state_shipping { get; set; }
        public string city_shipping { get; set; }
        public string postal_code_shipping { get; set; }
        public string country_shipping { get; set; }
        public string msg_lang { get; set; }
        public string cms_with_version { get; set; }
    }
}
