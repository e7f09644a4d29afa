namespace evderel.Models
{
    /// <summary>
    /// sucees is a field and url is a property. Both bind by their exact JSON key names.
    /// </summary>
    public class MakePaymentNetResponse
    {
        public bool sucees;
        public string url { get; set; }
    }

    /// <summary>
    /// result, response_code and payment_url are properties. The other members are fields, which
    /// Newtonsoft.Json also reads and writes.
    /// </summary>
    public class PayTabPageResult
    {
        public string result { get; set; }
        public string response_code { get; set; }
        public string payment_url { get; set; }
        public string merchant_email;
        public string secret_key;
        public string order_id;
        public int p_id { get; set; }
    }

    /// <summary>
    /// Sent to check a finished payment by its payment_reference.
    /// </summary>
    public class VerifyPaymentData
    {
        public string merchant_email { get; set; }
        public string secret_key { get; set; }
        public string payment_reference { get; set; }
    }
}
