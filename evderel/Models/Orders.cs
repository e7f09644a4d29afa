/*
 * Data shapes for orders, shipments, shipping quotes and the payment choice. An OrderItem can nest
 * another OrderItem as its parent_item. A Shipment carries its tracking entries as a list.
 * VerifyPaymentResult is empty.
 */
using System.Collections.Generic;

namespace evderel.Models
{
    /// <summary>
    /// One line of an order.
    /// </summary>
    public class OrderItem
    {
        public int item_id { get; set; }
        public int order_id { get; set; }
        public string sku { get; set; }
        public string name { get; set; }
        public string product_type { get; set; }
        public int qty_ordered { get; set; }
        public double row_total { get; set; }
        /// <summary>
        /// This is a recursive reference: a line whose parent_item is null has no parent line.
        /// </summary>
        public OrderItem parent_item { get; set; }
    }

    public class Payment
    {
        public string method { get; set; }
        public double base_shipping_amount { get; set; }
    }

    /// <summary>
    /// A shipment of an order with its tracking numbers.
    /// </summary>
    public class Shipment
    {
        public int entity_id { get; set; }
        public int order_id { get; set; }
        public List<Track> tracks { get; set; }
    }

    public class Track
    {
        public string title { get; set; }
        public string carrier_code { get; set; }
        public string track_number { get; set; }
        public string updated_at { get; set; }
    }

    public class ShippingMethodResult
    {
        public string carrier_code { get; set; }
        public string method_code { get; set; }
        public string carrier_title { get; set; }
        public string method_title { get; set; }
        public double amount { get; set; }
    }

    public class PaymentMethodRootObject
    {
        /// <summary>
        /// cart_id is an int, while the guest quote ids elsewhere are strings.
        /// </summary>
        public int cart_id { get; set; }
        public PaymentMethod paymentMethod { get; set; }
    }

    public class VerifyPaymentResult
    {
    }
}
