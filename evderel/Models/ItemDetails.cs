/*
 * Data shapes for products and categories, in the lower-case, underscored form of the store's
 * payloads. ItemDetails is one product with its media, attributes and extension attributes.
 * RootObjectItemList is one search page, so total_count counts every match while items holds only
 * that page. ItemChild is the category record as it arrives, and CategorySharedList is the app's
 * flattened copy of a category. LoginModel and Pie are empty.
 */
using System.Collections.Generic;

namespace evderel.Models
{
    /// <summary>
    /// A product as Magento returns it by SKU.
    /// </summary>
    public class ItemDetails
    {
        public int id { get; set; }
        public string sku { get; set; }
        public string name { get; set; }
        /// <summary>
        /// The price is a double, so it carries binary rounding. LocalCurrencyConverter formats it
        /// with three decimals.
        /// </summary>
        public double price { get; set; }
        public int status { get; set; }
        /// <summary>
        /// This is the number that ApiConstants' visible-products filter compares with 4.
        /// </summary>
        public int visibility { get; set; }
        public string type_id { get; set; }
        public string brand { get; set; }
        public ExtensionAttributes extension_attributes { get; set; }
        public List<MediaGalleryEntry> media_gallery_entries { get; set; }
        public List<CustomAttribute> custom_attributes { get; set; }
    }

    public class MediaGalleryEntry
    {
        public int id { get; set; }
        public string media_type { get; set; }
        public string file { get; set; }
    }

    public class StockItem
    {
        public int qty { get; set; }
        public bool is_in_stock { get; set; }
    }

    public class BundleProductOption
    {
        public int option_id { get; set; }
        public string title { get; set; }
        public string sku { get; set; }
        public List<ProductLink> product_links { get; set; }
    }

    public class ProductLink
    {
        public string id { get; set; }
        public string sku { get; set; }
        public int option_id { get; set; }
        /// <summary>
        /// qty is a double here, while StockItem.qty and OrderItem.qty_ordered are ints.
        /// </summary>
        public double qty { get; set; }
        public bool is_default { get; set; }
    }

    /// <summary>
    /// A page of a product search.
    /// </summary>
    public class RootObjectItemList
    {
        public List<Item> items { get; set; }
        public SearchCriteria search_criteria { get; set; }
        public int total_count { get; set; }
    }

    public class ItemChild
    {
        public int id { get; set; }
        public int parent_id { get; set; }
        public string name { get; set; }
        public bool is_active { get; set; }
        public int position { get; set; }
        public int level { get; set; }
        /// <summary>
        /// children is a single string rather than a list, so any child ids in it have to be parsed
        /// out before use.
        /// </summary>
        public string children { get; set; }
        public List<CustomAttributeChild> custom_attributes { get; set; }
    }

    /// <summary>
    /// A category as the home, shop and category screens keep it.
    /// </summary>
    public class CategorySharedList
    {
        public int Id { get; set; }
        public string Image { get; set; }
        public string Name { get; set; }
        public string NameModified { get; set; }
        public int ParentId { get; set; }
        public int Position { get; set; }
        public bool HasChild { get; set; }
    }

    public class HtmlContentPage
    {
        public int id { get; set; }
        public string title { get; set; }
        public string content { get; set; }
    }

    public class LoginModel
    {
    }

    public class Pie
    {
    }
}
