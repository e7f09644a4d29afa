/*
 * Holds order money figures as plain doubles. Most amounts come in pairs, one plain and one
 * base_-prefixed, alongside base_currency_code and quote_currency_code. No field is computed from
 * another, so grand_total is stored as given rather than summed from its parts.
 */
using System.Collections.Generic;

namespace evderel.Models
{
    public class Totals
    {
        public double grand_total { get; set; }
        public double base_grand_total { get; set; }
        public double subtotal { get; set; }
        public double base_subtotal { get; set; }
        public double discount_amount { get; set; }
        public double base_discount_amount { get; set; }
        public double subtotal_with_discount { get; set; }
        public double base_subtotal_with_discount { get; set; }
        public double shipping_amount { get; set; }
        public double base_shipping_amount { get; set; }
        public double shipping_discount_amount { get; set; }
        public double base_shipping_discount_amount { get; set; }
        public double tax_amount { get; set; }
        public double base_tax_amount { get; set; }
        /// <summary>
        /// Typed object, unlike the doubles around it, so readers must check its runtime type.
        /// </summary>
        public object weee_tax_applied_amount { get; set; }
        public double shipping_tax_amount { get; set; }
        public double base_shipping_tax_amount { get; set; }
        public double subtotal_incl_tax { get; set; }
        public double shipping_incl_tax { get; set; }
        public double base_shipping_incl_tax { get; set; }
        public string base_currency_code { get; set; }
        public string quote_currency_code { get; set; }
        /// <summary>
        /// A count kept apart from the items list, so it need not equal items.Count.
        /// </summary>
        public int items_qty { get; set; }
        public List<TotalsItem> items { get; set; }
        public List<TotalSegment> total_segments { get; set; }
    }
}
