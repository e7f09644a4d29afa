/*
 * The REST query paths are instance properties, while the run's lists and guest quote id are
 * static. Reading a path therefore needs an ApiConstants object, but every instance sees the same
 * lists. Each product path is a Magento searchCriteria query. The paths with a fixed pageSize and
 * currentPage=1 only ask for the first page.
 */
using System.Collections.Generic;
using evderel.Models;

namespace evderel.Constants
{
    /// <summary>
    /// Magento REST paths (relative to the store's base address) and the lists kept for the
    /// current run. A path ending in '=' or '/' gets its last value appended by the caller.
    /// </summary>
    public class ApiConstants
    {
        /// <summary>
        /// This is filter group 0 with one filter: visibility equal to 4. Both
        /// AllItems_ProductsBase_Endpoint and BestSellerItems start with it, so a change here
        /// changes both.
        /// </summary>
        const string VisibleProducts = "rest/V1/products?searchCriteria[filterGroups][0][filters][0][field]=visibility" +
            "&searchCriteria[filterGroups][0][filters][0][value]=4&searchCriteria[filterGroups][0][filters][0][conditionType]=eq";

        public string AllItems_ProductsBase_Endpoint => VisibleProducts;
        /// <summary>
        /// This sorts by ordered_qty, highest first, and leaves the page size empty. The caller
        /// must append a number, so appending 4 gives "...&amp;searchCriteria[pageSize]=4".
        /// </summary>
        public string BestSellerItems => VisibleProducts + "&searchCriteria[sortOrders][0][field]=ordered_qty&searchCriteria[sortOrders][0][direction]=DESC&searchCriteria[pageSize]=";
        /// <summary>
        /// The text {{today}} stays in the string exactly as written; nothing in this class puts a
        /// date in its place.
        /// </summary>
        public string NewItems => "rest/V1/products?searchCriteria[filterGroups][0][filters][0][field]=news_to_date&searchCriteria[filterGroups][0][filters][0][value]={{today}}" +
            "&searchCriteria[filterGroups][0][filters][0][conditionType]=gteq&searchCriteria[pageSize]=10&searchCriteria[currentPage]=1";
        public string OffersItems => "rest/V1/products?searchCriteria[filterGroups][0][filters][0][field]=special_price" +
            "&searchCriteria[filterGroups][0][filters][0][conditionType]=notnull&searchCriteria[pageSize]=20&searchCriteria[currentPage]=1";
        public string FeaturedItems => "rest/V1/products?searchCriteria[filterGroups][0][filters][0][field]=thm_featured&searchCriteria[filterGroups][0][filters][0][value]=1" +
            "&searchCriteria[filterGroups][0][filters][0][conditionType]=eq&searchCriteria[pageSize]=10&searchCriteria[currentPage]=1";
        public string Item_GetBySku => "rest/V1/products/";
        public string Guest_AddToCart => "rest/V1/guest-carts/";
        public string Users_GetUserCartItems => "rest/V1/carts/mine/items";
        public string CountryListEndpoint => "rest/V1/directory/countries";
        public string GetWebViewPageContent_Endpoint => "rest/V1/cmsPage/";

        // Cache keys of the home strips and the shared category list.
        public const string NewProducts = "NewProducts";
        public const string TrendList = "TrendList";
        public const string BestSellerList = "BestSellerList";
        public const string CategorySharedList = "CategorySharedList";
        public const int HomeItemsCount = 4;

        public static string GuestQuoteId { get; set; }
        public static bool AllowNotification { get; set; } = true;
        /// <summary>
        /// Both lists start out empty, but categoryList stays null until something assigns it.
        /// </summary>
        public static List<Item> itemListCartList { get; set; } = new List<Item>();
        public static List<Item> itemListWishList { get; set; } = new List<Item>();
        public static List<ItemChild> categoryList { get; set; }
    }
}
