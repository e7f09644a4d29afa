/*
 * Defines extra attributes attached to products or customers. These are website ids, category
 * links with a position, a stock item, bundle options, linked configurable product ids, social
 * login fields and a subscription flag. ExtensionAttributes_item matches ExtensionAttributes
 * except for its added qty.
 */
using System.Collections.Generic;

namespace evderel.Models
{
    public class CategoryLink
    {
        public int position { get; set; }
        /// <summary>
        /// The category id is a string, while position is an int.
        /// </summary>
        public string category_id { get; set; }
    }

    public class Value
    {
        public int value_index { get; set; }
    }

    public class ExtensionAttributes_item
    {
        public List<int> website_ids { get; set; }
        public List<CategoryLink> category_links { get; set; }
        public StockItem stock_item { get; set; }
        public List<BundleProductOption> bundle_product_options { get; set; }
        /// <summary>
        /// A list of integer ids for linked products.
        /// </summary>
        public List<int> configurable_product_links { get; set; }
        public string social_id { get; set; }
        public string social_type { get; set; }
        public bool is_subscribed { get; set; }
        /// <summary>
        /// This is the only member missing from ExtensionAttributes.
        /// </summary>
        public int qty { get; set; }
    }
    public class ExtensionAttributes
    {
        public List<int> website_ids { get; set; }
        public List<CategoryLink> category_links { get; set; }
        public StockItem stock_item { get; set; }
        public List<BundleProductOption> bundle_product_options { get; set; }
        public List<int> configurable_product_links { get; set; }
        public string social_id { get; set; }
        public string social_type { get; set; }
        public bool is_subscribed { get; set; }
    }
    
}
