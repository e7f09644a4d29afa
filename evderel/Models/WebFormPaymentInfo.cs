/*
 * Carries a PaymentType together with its payment page url and order id.
 */
using evderel.Constants;

namespace evderel.Models
{
    public class WebFormPaymentInfo
    {
        public PaymentType PaymentType { get; set; }
        public string PaymentUrl { get; set; }
        public string OrderId { get; set; }
    }
}
