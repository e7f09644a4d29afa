/*
 * Pairs a payment method code with its title string.
 */
namespace evderel.Models
{
    public class PaymentMethod2
    {
        public string code { get; set; }
        public string title { get; set; }
    }
}
