/*
 * Shapes a cart totals payload. CartTotalRootObject holds the cart-wide amounts, one Item_Total
 * per line in items, and labelled CartTotalTotalSegment entries in total_segments. Most amounts
 * appear twice, once plain and once with a base_ prefix, and the two are separate fields that
 * nothing here keeps in step. The currency codes sit beside them as base_currency_code and
 * quote_currency_code. Amounts are double, so sums can carry binary rounding error, and any amount
 * never assigned reads as zero.
 */
using evderel.MagentoModels;
using System.Collections.Generic;

namespace evderel.MagentoModels
{
    public class Item_Total
    {
        public int item_id { get; set; }
        public double price { get; set; }
        public double base_price { get; set; }
        /// <summary>
        /// Whole units only, so a fractional quantity cannot be held.
        /// </summary>
        public int qty { get; set; }
        public double row_total { get; set; }
        public double base_row_total { get; set; }
        public double row_total_with_discount { get; set; }
        public double tax_amount { get; set; }
        public double base_tax_amount { get; set; }
        public double tax_percent { get; set; }
        public double discount_amount { get; set; }
        public double base_discount_amount { get; set; }
        public double discount_percent { get; set; }
        public double price_incl_tax { get; set; }
        public double base_price_incl_tax { get; set; }
        public double row_total_incl_tax { get; set; }
        public double base_row_total_incl_tax { get; set; }
        public string options { get; set; }
        /// <summary>
        /// Both weee members are typed object, so their content has no fixed shape here and callers
        /// must check the runtime type before using it.
        /// </summary>
        public object weee_tax_applied_amount { get; set; }
        public object weee_tax_applied { get; set; }
        public string name { get; set; }
    }

    public class CartTotalExtensionAttributes
    {
        /// <summary>
        /// Each entry is an untyped object and needs a runtime type check or conversion before use.
        /// </summary>
        public List<object> tax_grandtotal_details { get; set; }
    }

    public class CartTotalTotalSegment
    {
        public string code { get; set; }
        public string title { get; set; }
        /// <summary>
        /// Nullable, unlike the other double amounts in this file, so a segment can carry no value
        /// at all. Read it with a null check or a fallback, such as value ?? 0.
        /// </summary>
        public double? value { get; set; }
        public CartTotalExtensionAttributes extension_attributes { get; set; }
        public string area { get; set; }
    }

    public class CartTotalRootObject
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
        public object weee_tax_applied_amount { get; set; }
        public double shipping_tax_amount { get; set; }
        public double base_shipping_tax_amount { get; set; }
        public double subtotal_incl_tax { get; set; }
        public double shipping_incl_tax { get; set; }
        public double base_shipping_incl_tax { get; set; }
        public string base_currency_code { get; set; }
        public string quote_currency_code { get; set; }
        /// <summary>
        /// Held apart from items, where each Item_Total has its own qty. Nothing here derives one
        /// from the other, so summing the line quantities need not equal items_qty.
        /// </summary>
        public int items_qty { get; set; }
        public List<Item_Total> items { get; set; }
        public List<CartTotalTotalSegment> total_segments { get; set; }
    }
}
