/*
 * Pairs a payment method's code with its display title.
 */
namespace evderel.Models
{
    public class PaymentMethodResult
    {
        public string code { get; set; }
        public string title { get; set; }
    }
}
