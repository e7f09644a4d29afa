/*
 * Holds a status and a paymentURL as public string fields.
 */
namespace evderel.Models
{
    public class PaymentRedirectKNetResponse
    {
        public string status;
        public string paymentURL;
    }
}
