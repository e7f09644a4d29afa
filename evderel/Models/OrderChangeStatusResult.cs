/*
 * Holds an order's totals, identifiers, string timestamps, items, billing address, payment and
 * status history list as plain properties.
 */
using System.Collections.Generic;

namespace evderel.Models
{
    public class OrderChangeStatusResult
    {
        /// <summary>
        /// Like grand_total and customer_email, this is typed object, so callers must check its
        /// runtime type before using it as a number or string.
        /// </summary>
        public object base_grand_total { get; set; }
        public double base_subtotal { get; set; }
        public string base_currency_code { get; set; }
        public double base_total_due { get; set; }
        public int billing_address_id { get; set; }
        public string created_at { get; set; }
        public object customer_email { get; set; }
        public int entity_id { get; set; }
        public object grand_total { get; set; }
        public string increment_id { get; set; }
        public string protect_code { get; set; }
        public string status { get; set; }
        public double total_due { get; set; }
        public string updated_at { get; set; }
        public List<OrderItem> items { get; set; }
        public BillingAddress2 billing_address { get; set; }
        public Payment payment { get; set; }
        public List<StatusHistory2> status_histories { get; set; }
    }



}
