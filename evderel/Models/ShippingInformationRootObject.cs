/*
 * Pairs a list of payment methods with a Totals object.
 */
using System.Collections.Generic;

namespace evderel.Models
{
    public class ShippingInformationRootObject
    {
        public List<PaymentMethod2> payment_methods { get; set; }
        public Totals totals { get; set; }
    }
}
