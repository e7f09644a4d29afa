/*
 * Shapes the request and reply for adding a bundle product to a cart. The request nests
 * AddToCartBundle, then CartItem5, then ProductOption, then ExtensionAttributes5, then a list of
 * BundleOption. Each BundleOption names an option, its quantity and the chosen selection ids.
 */
using System.Collections.Generic;

namespace evderel.Models
{
    public class BundleOption
    {
        public int option_id { get; set; }
        public int option_qty { get; set; }
        /// <summary>
        /// Holds one or more selection ids chosen for this option.
        /// </summary>
        public List<int> option_selections { get; set; }
    }

    public class ExtensionAttributes5
    {
        public List<BundleOption> bundle_options { get; set; }
    }

    public class ProductOption
    {
        public ExtensionAttributes5 extension_attributes { get; set; }
    }

    public class CartItem5
    {
        public string sku { get; set; }
        public int qty { get; set; }
        public string quote_id { get; set; }
        public ProductOption product_option { get; set; }
    }

    public class AddToCartBundle
    {
        public CartItem5 cartItem { get; set; }
    }

    public class AddToCartBundleResult
    {
        public int item_id { get; set; }
        public string sku { get; set; }
        public int qty { get; set; }
        public string name { get; set; }
        public string product_type { get; set; }
        public double price { get; set; }
        public string quote_id { get; set; }
        /// <summary>
        /// Reuses ProductOption, so the reply's bundle choices read back in the same shape as the
        /// request.
        /// </summary>
        public ProductOption product_option { get; set; }
    }
}
