/*
 * Wraps the store's REST endpoints for catalog, cart, checkout, order and payment calls, plus a
 * few settings kept in Xamarin.Forms application properties and an Akavache blob cache. Each call
 * builds its address with UriBuilder on a fixed host and picks a token: the admin token held in
 * Global, the signed-in user's token, or an empty string for guest and public calls. It sends the
 * request through the injected repository and usually parses the reply text with Json.NET. Shared
 * state lives in static members: Global holds the tokens, user profile, guest quote ID and
 * category list, and ApiConstants holds the in-memory cart and wish lists that are mirrored into
 * the cache. Guest cart calls need a guest quote ID first, and user cart calls usually fetch the
 * user's quote ID before the main request. Many methods log failures and return null or false,
 * while others rethrow or have no handler, so callers must be ready for both.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive;
using System.Threading.Tasks;
using Xamarin.Forms;
using Akavache;
using evderel.Constants;
using evderel.Contracts.Repository;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Models;
using Newtonsoft.Json;
using evderel.MagentoModels;
using System.Reactive.Linq;
using Plugin.Multilingual;
using evderel.Utility;
using static evderel.Constants.Global;
using evderel.AppResources;
using System.Collections;
using Polly;

namespace evderel.Services.Data
{
    /// <summary>
    /// Implements ICatalogDataService on top of BaseService, which supplies the Cache used for the
    /// cart list, wish list and guest quote ID. The class keeps only the repository and the
    /// authentication service as its own state. Everything else it reads or writes sits in static
    /// Global, ApiConstants and GlobalResources members, so separate instances act on the same cart
    /// and tokens.
    /// </summary>
    public class CatalogDataService : BaseService, ICatalogDataService
    {
        /// <summary>
        /// Host for every store endpoint below. Each method copies it into a fresh UriBuilder and
        /// sets only Path. The payment page, payment check and country lookup methods build on
        /// their own hosts instead.
        /// </summary>
        const string BaseUrl = "https://www.evderel.example/";

        /// <summary>
        /// Sends every HTTP request. Its last argument is the token for the call: Global.AdminToken
        /// for catalog and order queries, the user's token for carts/mine calls, and an empty
        /// string for guest and public calls.
        /// </summary>
        readonly IGenericRepository _genericRepository;
        /// <summary>
        /// Refreshes Global.AdminToken through AuthenticateAdmin and tells signed-in users from
        /// guests through IsUserAuthenticated. It also signs a user in again when
        /// Global.UserProfile.UserToken reads -1 after a cart post.
        /// </summary>
        readonly IAuthenticationService _authenticationService;

        /// <summary>
        /// Fetches the UPayment redirect data with a GET on a fixed path and sends no token. Any
        /// failure is written to the console and rethrown unchanged, so the caller sees the
        /// original exception.
        /// </summary>
        public async Task<PaymentRedirectKNetResponse> PaymentRedirectUPayment()
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = "" + $"upayments/payment/redirect/geturl/1";
            try
            {
                return await _genericRepository.GetAsync<PaymentRedirectKNetResponse>(builder.ToString(), "");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }




        /// <summary>
        /// Passes the optional blob cache and the connection service to BaseService, and what Cache
        /// resolves to when cache is null is settled there. The two stored services are kept as
        /// given.
        /// </summary>
        public CatalogDataService(IGenericRepository genericRepository, IAuthenticationService authenticationService, IConnectionService connectionService, IBlobCache cache = null) : base(cache, connectionService, null)
        {
            _genericRepository = genericRepository;
            _authenticationService = authenticationService;
        }

        /// <summary>
        /// Stores a string in the platform's persistent application properties and waits for the
        /// save, so the value survives a restart. GetAppProperty reads it back as text.
        /// </summary>
        public async Task SetAppProperty(string Key, string Value)
        {
            Application.Current.Properties[Key] = Value;
            await Application.Current.SavePropertiesAsync();
        }


       /// <summary>
       /// Returns the stored value as text, or null when the key is absent or holds null.
       /// </summary>
       public async Task<string> GetAppProperty(string Key)
        {
            string Value = null;
            if (Application.Current.Properties.ContainsKey(Key))
            {
                Value = Application.Current.Properties[Key]?.ToString();
            }
            return Value;
        }

        /// <summary>
        /// Writes any object to the blob cache under the given key with an absolute expiry, after
        /// which the entry no longer counts as stored.
        /// </summary>
        public async Task SetIntoCache(string CacheName, object Value, DateTimeOffset Expiration)
        {
            await Cache.InsertObject(CacheName, Value, Expiration);
        }

        /// <summary>
        /// Untyped read of a cache entry through BaseService's generic GetFromCache. Callers in
        /// this class treat a null result as nothing stored.
        /// </summary>
        public async Task<object> GetFromCache(string CacheName)
        {
            return await GetFromCache<object>(CacheName);
        }
        /// <summary>
        /// Builds the path and query for a category search. The first filter group matches
        /// parent_id against all given IDs with an in condition, and the second keeps only
        /// categories whose is_active equals 1. The whole string, query included, is later assigned
        /// to UriBuilder.Path.
        /// </summary>
        string ChildCategoriesUrlBuilder(List<int> arCatIds)
        {
            string StrUrl = "";
            // Right-to-left sessions switch to the rest/ar/V1/ prefix, and other sessions keep
            // rest/V1/.
            if (Helper.IsRtl)
            {
                StrUrl = "rest/V1/categories/list".Replace("rest/V1/", "rest/ar/V1/");
            }
            else
            {
                StrUrl = "rest/V1/categories/list".Replace("rest/ar/V1/", "rest/V1/");
            }

          
            string Ids = "";
            // Each ID is followed by a comma and list order is kept, so IDs 2 and 5 give the value
            // 2,5, with a trailing comma. An empty list gives an empty value.
            arCatIds.ForEach(x => { Ids = Ids + x.ToString() + ","; });
            StrUrl = StrUrl + "?searchCriteria[filterGroups][0][filters][0][field]=parent_id" +
            "& searchCriteria[filterGroups][0][filters][0][value]=" + Ids +
             "& searchCriteria[filterGroups][0][filters][0][conditionType]=in" +
            "&searchCriteria[filterGroups][1][filters][0][field]=is_active" +
            "&searchCriteria[filterGroups][1][filters][0][value]=1" +
            "&searchCriteria[filterGroups][1][filters][0][conditionType]=eq";
            return StrUrl;
        }

        /// <summary>
        /// Returns the active children of the given parent categories, parsed by the repository.
        /// Admin sign-in runs only when no admin token is held, so a token that is set is sent as
        /// it stands. The catch rethrows without change.
        /// </summary>
        public async Task<CategoryListResponse> GetChildCategoriesByParentId(List<int> parentIds)
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = ChildCategoriesUrlBuilder(parentIds);
            try
            {
                // An empty or null admin token is the only trigger for signing in here.
                if (string.IsNullOrEmpty(Global.AdminToken))
                {
                    await _authenticationService.AuthenticateAdmin();
                }
                return await _genericRepository.GetAsync<CategoryListResponse>(builder.ToString(), Global.AdminToken);
                
            }
            catch (Exception ex)
            {
                throw;

            }

        }

        /// <summary>
        /// Runs the same query as GetChildCategoriesByParentId, but always signs the admin in
        /// first, reads raw text and parses it here. A failed sign-in, a failed request or invalid
        /// JSON all end in a null result instead of an exception.
        /// </summary>
        public async Task<CategoryListResponse> GetParentChildCategoryList_Async(List<int> arCatIds)
        {
           
            CategoryListResponse parentChildCategoryRootObiect = null;
            try
            {
                var builder = new UriBuilder(BaseUrl);
                builder.Path = ChildCategoriesUrlBuilder(arCatIds);

                await _authenticationService.AuthenticateAdmin();
                // A null reply skips parsing and leaves the result null.
                string _stringReturn = await _genericRepository.GetAsyncReturnString(builder.ToString(), Global.AdminToken);
                if (_stringReturn != null)
                {
                    try
                    {
                        parentChildCategoryRootObiect = JsonConvert.DeserializeObject<CategoryListResponse>(_stringReturn);
                    }
                    catch (Exception ex)
                    {
                        return parentChildCategoryRootObiect;
                    }
                }
            }
            catch (Exception ex)
            {
                return parentChildCategoryRootObiect;

            }

         
            return parentChildCategoryRootObiect;
        }

        /// <summary>
        /// Returns the category list kept in Global.ParentChildCategoryList, reached unqualified
        /// through the using static directive. It loads the list only when nothing is held or
        /// Helper.ChangeLanguageFlag asks for a reload. The flag is cleared only after a successful
        /// load, so a failed reload is tried again on the next call.
        /// </summary>
        public async Task<List<CategorySharedList>> LoadParentChildCategoryList_Async()
        {
            if (Global.ParentChildCategoryList != null && !Helper.ChangeLanguageFlag)
            {
                return Global.ParentChildCategoryList;
            }
            else
            {
                // The parent IDs come from CategoryListEnum members converted to int, and the
                // query returns their direct children.
                var arParentCatIds = new List<int> {
                    Convert.ToInt32(CategoryListEnum.HomeImageSlider),
                    Convert.ToInt32(CategoryListEnum.AppVersion)
                    ,Convert.ToInt32(CategoryListEnum.AppVersion) };

                CategoryListResponse parentChildCategoryRootObject = await GetParentChildCategoryList_Async(arParentCatIds);
                // A failed load (null) is not kept, so the next call asks the server again.
                if (parentChildCategoryRootObject == null)
                {
                    return new List<CategorySharedList>();
                }
                // The held list is replaced, not appended to, so a reload after a language change
                // drops the entries fetched before.
                ParentChildCategoryList = new List<CategorySharedList>();
                if (parentChildCategoryRootObject != null)
                {
                    parentChildCategoryRootObject.items?.ForEach(x =>
                    {
                        // Each category's image comes from its custom attribute with code image,
                        // appended to the category media folder. When there is no such attribute,
                        // the URL is just the folder. HasChild is true whenever the children field
                        // is a non-empty string.
                        var Image = x.custom_attributes.SingleOrDefault(c => c.attribute_code == "image");
                        ParentChildCategoryList.Add(new CategorySharedList()
                        {
                            Id = x.id,
                            Image = "https://www.evderel.example/pub/media/catalog/category/" + Image?.value,
                            Name = x.name,
                            ParentId = x.parent_id,
                            Position = x.position,
                            HasChild = !string.IsNullOrEmpty(x.children),
                        });
                    });
                }
                // The flag is reset only here, after the new list is built.
                Helper.ChangeLanguageFlag = false;
                return ParentChildCategoryList;
            }
        }
        #region HomePage

        /// <summary>
        /// Builds one product search from a SearchList and returns a page of ten items. Filter
        /// groups are numbered from 1 upward as they are added, because the counter is incremented
        /// before each use. A category filter, a name search, a new-products date filter and a
        /// trends filter each take the next number. Best sellers replace the whole path with their
        /// own endpoint. Page 0 is treated as page 1, and that change is written back into
        /// searchList.
        /// </summary>
        public async Task<List<Item>> GetAllItems_SearchItems_Async(SearchList searchList)
        {
            int groupedFiltersCount = 0;
            var urlEndpoint = new ApiConstants().AllItems_ProductsBase_Endpoint;
            var ids = "";
            // Only searchList.Category IDs go into the category value. Brand, Type and Age only
            // decide whether the filter is added, so with those set and Category empty, the value
            // is empty.
            searchList.Category.ForEach(x => { ids = ids + x.Id.ToString() + ","; });
            searchList.CurrentPage = searchList.CurrentPage == 0 ? 1 : searchList.CurrentPage;
            // All four lists must be non-null. Category has already been enumerated above.
            if (searchList.Brand.Count() != 0 || searchList.Category.Count() != 0 || searchList.Type.Count() != 0 || searchList.Age.Count() != 0)
            {
                groupedFiltersCount = groupedFiltersCount + 1;
                urlEndpoint = urlEndpoint + "&searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][field]=category_id" +
                "& searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][value]=" + ids +
                "& searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][conditionType]=in";
            }

            // The search text is escaped, then wrapped in %25, the encoded form of %, so the like
            // condition matches the text anywhere in the name. For example, red cup becomes
            // %25red%20cup%25.
            if (!string.IsNullOrEmpty(searchList.SearchText))
            {
                groupedFiltersCount = groupedFiltersCount + 1;
                urlEndpoint = urlEndpoint + "&searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][field]" +
                "=name&searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][value]=%25" + Uri.EscapeDataString(searchList.SearchText) + "%25&" +
                "searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][conditionType]=like";
            }

            string sortOrderParameters;

            // New products are those whose news_to_date is on or after today, compared with gteq.
            if (searchList.CategoryList == CategoryListType.NewProducts)
            {
                groupedFiltersCount = groupedFiltersCount + 1;
                urlEndpoint = urlEndpoint + "&searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][field]=news_to_date" +
                "& searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][value]={{today}}" +
                "& searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][conditionType]=gteq";

                bool isArSelected = Helper.IsRtl;

                // The culture is forced to English, the date is formatted, and the culture is then
                // set to Arabic or English from Helper.IsRtl. This changes the default thread
                // culture, the plugin's current culture and the resource culture for the whole
                // app. The date itself is formatted with the English culture passed explicitly,
                // which gives a year/month/day string.
                CultureInfo newCultureInfo = new CultureInfo("en");
                CultureInfo.DefaultThreadCurrentCulture = newCultureInfo;
                CrossMultilingual.Current.CurrentCultureInfo = newCultureInfo;
                Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                string DateTimeNow = DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.GetCultureInfo("en"));

                if (isArSelected)
                {
                    try
                    {
                        var cultureInfo2 = new CultureInfo("ar");
                        CultureInfo.DefaultThreadCurrentCulture = cultureInfo2;
                        CrossMultilingual.Current.CurrentCultureInfo = cultureInfo2;
                        Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
                else
                {
                    try
                    {
                        var cultureInfo2 = new CultureInfo("en");
                        CultureInfo.DefaultThreadCurrentCulture = cultureInfo2;
                        CrossMultilingual.Current.CurrentCultureInfo = cultureInfo2;
                        Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
                // Fills the {{today}} placeholder added above with the formatted date.
                urlEndpoint = urlEndpoint.Replace("{{today}}", DateTimeNow);
            }
            // Trends keep only products whose thm_featured is not equal to 0.
            if (searchList.CategoryList == CategoryListType.Trends)
            {
                groupedFiltersCount = groupedFiltersCount + 1;
                urlEndpoint = urlEndpoint + "&searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][field]=thm_featured" +
                "& searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][value]=0" +
                "& searchCriteria[filterGroups][" + groupedFiltersCount.ToString() + "][filters][0][conditionType]=neq";
            }

            // Page size is fixed at 10 and the page number comes from searchList. The sort entry
            // orders by created_at, newest first.
            sortOrderParameters = "&searchCriteria[pageSize]=10&searchCriteria[currentPage]=" +
            searchList.CurrentPage + "&searchCriteria[sortOrders][2][field]=created_at&searchCriteria[sortOrders][2][direction]=DESC";

            string BestSellerEndpoint = urlEndpoint + sortOrderParameters;

            // Best sellers ignore every filter built above. The path is the BestSellerItems
            // endpoint with the page times ten appended, so page 3 gives 30.
            if (searchList.CategoryList == CategoryListType.BestSeller)
            {
                BestSellerEndpoint = new ApiConstants().BestSellerItems + (searchList.CurrentPage * 10);
            }

            var builder = new UriBuilder(BaseUrl);
            builder.Path = BestSellerEndpoint;
            // The admin token is refreshed on every call before the request.
            await _authenticationService.AuthenticateAdmin();

            RootObjectItemList items = new RootObjectItemList();
            items.items = new List<Item>();
            // Only the repository result is used, and it replaces the object built just above.
            items = await _genericRepository.GetAsync<RootObjectItemList>(builder.ToString(), Global.AdminToken);

            // A reply without items becomes an empty list, so callers can always enumerate the
            // result.
            if (items.items == null)
            {
                items.items = new List<Item>();
            }
            // When the server echoes search_criteria, the page is last once page_size times
            // current_page reaches total_count. For example, 10 times 3 is 30, which is at least
            // 25, so every item of page 3 is flagged. A caller can check any one item, and an
            // empty last page has no item to carry the flag.
            if (items.search_criteria != null)
            {
                var totalEntitiesCount = items.total_count;
                if ((items.search_criteria.page_size * items.search_criteria.current_page) >= totalEntitiesCount)
                {
                    items.items.ForEach(x =>
                    {
                        x.IsLastPage = true;
                    });
                }
            }
            else if (searchList.CategoryList == CategoryListType.BestSeller)
            {
                if ((searchList.CurrentPage * 10) > items.total_count)
                {
                    items.items.ForEach(x =>
                    {
                        x.IsLastPage = true;
                    });
                }
            }
            return items.items;
        }

        /// <summary>
        /// Loads the fixed offers query with a freshly refreshed admin token. It applies the same
        /// null-to-empty and last-page rules as the search method.
        /// </summary>
        public async Task<List<Item>> GetOffersItems()
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = new ApiConstants().OffersItems;
            await _authenticationService.AuthenticateAdmin();

            RootObjectItemList items = new RootObjectItemList();
            items.items = new List<Item>();
            items = await _genericRepository.GetAsync<RootObjectItemList>(builder.ToString(), Global.AdminToken);

            if (items.items == null)
            {
                items.items = new List<Item>();
            }
            if (items.search_criteria != null)
            {
                var totalEntitiesCount = items.total_count;
                if ((items.search_criteria.page_size * items.search_criteria.current_page) >= totalEntitiesCount)
                {
                    items.items.ForEach(x =>
                    {
                        x.IsLastPage = true;
                    });
                }
            }
            return items.items;
        }
        /// <summary>
        /// Works like GetOffersItems on the featured endpoint, but signs the admin in only when no
        /// token is held.
        /// </summary>
        public async Task<List<Item>> GetFeaturedItems()
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = new ApiConstants().FeaturedItems;
            if (string.IsNullOrEmpty(Global.AdminToken))
            {
                await _authenticationService.AuthenticateAdmin();
            }
            RootObjectItemList items = new RootObjectItemList();
            items.items = new List<Item>();
            items = await _genericRepository.GetAsync<RootObjectItemList>(builder.ToString(), Global.AdminToken);

            if (items.items == null)
            {
                items.items = new List<Item>();
            }
            if (items.search_criteria != null)
            {
                var totalEntitiesCount = items.total_count;
                if ((items.search_criteria.page_size * items.search_criteria.current_page) >= totalEntitiesCount)
                {
                    items.items.ForEach(x =>
                    {
                        x.IsLastPage = true;
                    });
                }
            }
            return items.items;
        }
        /// <summary>
        /// Best sellers for the first page. The appended value is 10, the same value
        /// GetAllItems_SearchItems_Async appends for page 1.
        /// </summary>
        public async Task<List<Item>> GetBestSellerItems()
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = new ApiConstants().BestSellerItems + "10";

            if (string.IsNullOrEmpty(Global.AdminToken))
            {
                await _authenticationService.AuthenticateAdmin();
            }
            RootObjectItemList items = new RootObjectItemList();
            items.items = new List<Item>();
            items = await _genericRepository.GetAsync<RootObjectItemList>(builder.ToString(), Global.AdminToken);

            if (items.items == null)
            {
                items.items = new List<Item>();
            }
            if (items.search_criteria != null)
            {
                var totalEntitiesCount = items.total_count;
                if ((items.search_criteria.page_size * items.search_criteria.current_page) >= totalEntitiesCount)
                {
                    items.items.ForEach(x =>
                    {
                        x.IsLastPage = true;
                    });
                }
            }
            return items.items;
        }

        /// <summary>
        /// Loads new products by filling any {{today}} placeholder in the NewItems endpoint with
        /// today's date. The culture switch follows the same steps as in the search method and
        /// leaves the app culture set from Helper.IsRtl. Null items and last-page flags are handled
        /// as in the other list methods.
        /// </summary>
        public async Task<List<Item>> GetNewItems()
        {
            bool isArSelected = Helper.IsRtl;

            CultureInfo newCultureInfo = new CultureInfo("en");
            CultureInfo.DefaultThreadCurrentCulture = newCultureInfo;
            CrossMultilingual.Current.CurrentCultureInfo = newCultureInfo;
            Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
            string DateTimeNow = DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.GetCultureInfo("en"));

            if (isArSelected)
            {
                try
                {
                    var cultureInfo2 = new CultureInfo("ar");
                    CultureInfo.DefaultThreadCurrentCulture = cultureInfo2;
                    CrossMultilingual.Current.CurrentCultureInfo = cultureInfo2;
                    Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            else
            {
                try
                {
                    var cultureInfo2 = new CultureInfo("en");
                    CultureInfo.DefaultThreadCurrentCulture = cultureInfo2;
                    CrossMultilingual.Current.CurrentCultureInfo = cultureInfo2;
                    Resources.Culture = CrossMultilingual.Current.CurrentCultureInfo;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            var builder = new UriBuilder(BaseUrl);
            builder.Path = new ApiConstants().NewItems.Replace("{{today}}", DateTimeNow);

            if (string.IsNullOrEmpty(Global.AdminToken))
            {
                await _authenticationService.AuthenticateAdmin();
            }
            RootObjectItemList items = new RootObjectItemList();
            items.items = new List<Item>();
            items = await _genericRepository.GetAsync<RootObjectItemList>(builder.ToString(), Global.AdminToken);
           
            if (items.items == null)
            {
                items.items = new List<Item>();
            }
            if (items.search_criteria != null)
            {
                var totalEntitiesCount = items.total_count;
                if ((items.search_criteria.page_size * items.search_criteria.current_page) >= totalEntitiesCount)
                {
                    items.items.ForEach(x =>
                    {
                        x.IsLastPage = true;
                    });
                }
            }
            return items.items;
        }
        #endregion

        #region Categories List

        /// <summary>
        /// Builds a product query path for the given category IDs and page. Each ID appends the
        /// same filter_groups[0][filters][0] key again, so IDs 4 and 9 produce two parameters with
        /// identical names, and the server decides which one applies. Results are sorted by id
        /// ascending, ten per page.
        /// </summary>
        string CategoriesUrlBuilder(int[] arCatIds, int iPage)
        {
            var StrUrl = new ApiConstants().AllItems_ProductsBase_Endpoint;

            foreach (var catId in arCatIds)
            {
                StrUrl = StrUrl + "&searchCriteria[filter_groups][0][filters][0][field]=category_id&searchCriteria[filter_groups][0][filters][0][value]=" + catId;
            }
            var sortOrderParameters = "&searchCriteria[sortOrders][0][field]=id&searchCriteria[sortOrders][0][direction]=ASC&searchCriteria[pageSize]=10&searchCriteria[currentPage]=" + iPage;
            StrUrl += sortOrderParameters;
            return StrUrl;
        }

        #endregion


        #region WishList

        /// <summary>
        /// Prefers the cached cart list and copies it into ApiConstants.itemListCartList. When
        /// nothing is cached, it returns whatever that static list holds, which may be null.
        /// </summary>
        public async Task<IEnumerable<Item>> GetAllItems_Cart_Async()
        {
            List<Item> itemListCartList = await GetFromCache<List<Item>>(CacheNameConstants.AllItems_CartList);
            if (itemListCartList != null)
            {
                ApiConstants.itemListCartList = itemListCartList;
                return itemListCartList;
            }
            return ApiConstants.itemListCartList;
        }

        /// <summary>
        /// Updates the wish list kept in the cache. The cached copy is loaded, or an empty one is
        /// created, and it becomes ApiConstants.itemListWishList. The item is then added, or every
        /// entry with its Id is removed, and the list is written back for 365 days. Add appends
        /// without checking, so adding twice stores two entries. Other operation types write the
        /// list back unchanged.
        /// </summary>
        public async Task<bool> SaveFavouriteItem(Item itemMenu, OperationType operationType)
        {
            bool isFavoriteSaved = false;
            try
            {
                var itemListWishList = await GetFromCache<List<Item>>(CacheNameConstants.AllItems_WishList);
                if (itemListWishList == null)
                {
                    itemListWishList = new List<Item>();
                }
                ApiConstants.itemListWishList = itemListWishList;
                if (operationType == OperationType.Add)
                {
                    ApiConstants.itemListWishList.Add(itemMenu);
                }
                else if (operationType == OperationType.Remove)
                {
                    ApiConstants.itemListWishList.RemoveAll(x => x.Id == itemMenu.Id);
                }
                // Returns true only after this write finishes. Any exception before it is logged
                // and gives false.
                await Cache.InsertObject(CacheNameConstants.AllItems_WishList, ApiConstants.itemListWishList, DateTimeOffset.Now.AddDays(365));
                isFavoriteSaved = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return isFavoriteSaved;
        }

        /// <summary>
        /// Posts a bundle to the server cart and returns the parsed result. An empty reply, invalid
        /// JSON or any exception gives null.
        /// </summary>
        public async Task<AddToCartBundleResult> SaveCartBundleItem(AddToCartBundle addToCartBundle)
        {
            AddToCartBundleResult addToCartBundleResult = null;

            try
            {
                var builder = new UriBuilder(BaseUrl);
                string _userToken = "";
                string addToCartEndPoint = "rest/V1/carts/mine/items";

                // Signed-in users post to carts/mine/items with their own token.
                if (_authenticationService.IsUserAuthenticated())
                {
                    _userToken = Global.UserProfile.UserToken;
                }
                else
                {
                    // Guests post to the guest cart path built from Global.GuestQuoteID, which
                    // must already be set, and the quote ID also goes in the token argument.
                    _userToken = Global.GuestQuoteID;
                    addToCartEndPoint = new ApiConstants().Guest_AddToCart + Global.GuestQuoteID + "/items";
                }
                builder.Path = addToCartEndPoint;
                string _stringReturn = await _genericRepository.PostAsyncReturnString<AddToCartBundle>(builder.ToString(), addToCartBundle, _userToken);

                if (!string.IsNullOrEmpty(_stringReturn))
                {
                    try
                    {
                        addToCartBundleResult = JsonConvert.DeserializeObject<AddToCartBundleResult>(_stringReturn);
                        return addToCartBundleResult;
                    }
                    catch (Exception e)
                    {
                        return null;
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return null;
            }

            return addToCartBundleResult;
        }

        /// <summary>
        /// Adds an item to the server cart or removes it, then refreshes the totals and the local
        /// cart list. The local list holds one entry per Sku, and each entry's Quantity is set to
        /// the cart's total item count, which LoadCartCountFromLocalCache reads from the first
        /// entry. Returns the new totals, or null when a step fails. Errors are logged, not thrown.
        /// </summary>
        public async Task<CartTotalRootObject> SaveCartItem(Item itemMenu, OperationType operationType)
        {
            CartTotalRootObject cartTotalRootObject = null;
            try
            {
                if (operationType == OperationType.Add)
                {
                    AddToCartBundleResult addCartItemResult = null;
                    if (_authenticationService.IsUserAuthenticated())
                    {
                        addCartItemResult = await AddUserOnlineCartItem(Global.UserProfile.UserToken, itemMenu);
                    }
                    else
                    {
                        addCartItemResult = await AddGuestOnlineCartItem(itemMenu);
                    }
                    // A null add result skips every later step, so neither the totals nor the
                    // local list change.
                    if (addCartItemResult != null)
                    {
                        // The quote and cart item IDs are copied onto the caller's item, because
                        // the update and delete calls build their paths and bodies from CartItemID
                        // and quote_id.
                        itemMenu.quote_id = addCartItemResult.quote_id;
                        itemMenu.CartItemID = addCartItemResult.item_id;
                        if (_authenticationService.IsUserAuthenticated())
                        {
                            // The totals call runs on the thread pool and is waited on
                            // synchronously, so this method blocks until it completes.
                            cartTotalRootObject = Task.Run(() => GetUserCartTotal(Global.UserProfile.UserToken, Global.AdminToken)).GetAwaiter().GetResult();
                        }
                        else
                        {
                            // Passing false keeps a cached guest quote ID rather than creating a
                            // new guest cart.
                            Global.GuestQuoteID = Task.Run(() => GetGuestQouteID(false)).GetAwaiter().GetResult();
                            cartTotalRootObject = Task.Run(() => GetGuestCartTotal(Global.GuestQuoteID)).GetAwaiter().GetResult();
                        }

                        // A minimal entry with only Sku, Image and Brand is added the first time a
                        // Sku is seen. Adding the same Sku again leaves the list as it is.
                        if (ApiConstants.itemListCartList.SingleOrDefault(x => x.Sku == itemMenu.Sku) == null)
                        {
                            var itemExist = new Item()
                            {
                                Sku = itemMenu.Sku,
                                Image = itemMenu.Image,
                                Brand = itemMenu.Brand
                            };

                            ApiConstants.itemListCartList.Add(itemExist);
                        }

                        // A null totals result makes this line throw. The outer catch logs it, the
                        // cache is not rewritten, and null is returned.
                        GlobalResources.Current.CartCount = cartTotalRootObject.items_qty;
                        // Select is used only for its side effect, and ToList forces it to run
                        // over every entry. With a cart count of 4 and three entries, each entry's
                        // Quantity becomes 4.
                        ApiConstants.itemListCartList?.Select(c =>
                        {
                            c.Quantity = GlobalResources.Current.CartCount;
                            return c;
                        })?.ToList();

                        await Cache.InsertObject(CacheNameConstants.AllItems_CartList, ApiConstants.itemListCartList, DateTimeOffset.Now.AddDays(365));
                    }
                }
                else if (operationType == OperationType.Remove)
                {
                    var isDeleted = false;
                    if (_authenticationService.IsUserAuthenticated())
                    {
                        isDeleted = await DeleteUserOnlineCartItem(Global.UserProfile.UserToken, itemMenu.CartItemID.ToString());
                    }
                    else
                    {
                        isDeleted = await DeleteGuestOnlineCartItem(itemMenu.CartItemID.ToString());
                    }

                    // Totals are fetched only after a confirmed delete. Otherwise
                    // cartTotalRootObject stays null.
                    if (isDeleted)
                    {

                        if (_authenticationService.IsUserAuthenticated())
                        {
                            cartTotalRootObject = await GetUserCartTotal(Global.UserProfile.UserToken, Global.AdminToken);
                        }
                        else
                        {
                            Global.GuestQuoteID = Task.Run(() => GetGuestQouteID(false)).GetAwaiter().GetResult();
                            cartTotalRootObject = await GetGuestCartTotal(Global.GuestQuoteID);
                        }
                    }

                    // The Sku is dropped from the local list whether or not the server delete
                    // succeeded. When it did not, the items_qty read below throws, the catch logs
                    // it, and the method returns null without saving the list to the cache.
                    ApiConstants.itemListCartList.RemoveAll(x => x.Sku == itemMenu.Sku);
                    GlobalResources.Current.CartCount = cartTotalRootObject.items_qty;
                    ApiConstants.itemListCartList?.Select(c =>
                    {
                        c.Quantity = GlobalResources.Current.CartCount;
                        return c;
                    })?.ToList();

                    await Cache.InsertObject(CacheNameConstants.AllItems_CartList, ApiConstants.itemListCartList, DateTimeOffset.Now.AddDays(365));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return cartTotalRootObject;
        }

        /// <summary>
        /// Copies the locally cached cart into the signed-in user's server cart. The server cart is
        /// emptied first, the user's quote ID is fetched, and each cached item is posted with its
        /// Sku and Quantity. Global.UserProfile must be set. Exceptions are logged and rethrown.
        /// </summary>
        public async Task<bool> AddItemsToOnlineCart()
        {
            bool ItemsAdded = false;

            try
            {
                var cartItemList = await GetFromCache<List<Item>>(CacheNameConstants.AllItems_CartList);

                if (cartItemList == null) { cartItemList = new List<Item>(); }

                ApiConstants.itemListCartList = cartItemList;

                // The boolean result is not used here, and posting continues either way.
                await DeleteUserOnlineCartItemsList(Global.UserProfile.UserToken);

                var QuoteID = await GetUserQouteID(Global.UserProfile.UserToken);

                List<AddToCartBundleResult> addCartItemResultList = new List<AddToCartBundleResult>();

                foreach (var x in ApiConstants.itemListCartList)
                {
                    var cartItemRootObject = new CartItemRootObject();
                    cartItemRootObject.cartItem = new CartItem();
                    cartItemRootObject.cartItem.sku = x.Sku;
                    cartItemRootObject.cartItem.qty = x.Quantity;
                    cartItemRootObject.cartItem.quote_id = QuoteID;

                    var builder = new UriBuilder(BaseUrl);
                    builder.Path = "rest/V1/carts/mine/items";

                    var addCartItemResult = await _genericRepository.PostAsync<CartItemRootObject, AddToCartBundleResult>(builder.ToString(), cartItemRootObject, Global.UserProfile.UserToken);
                    addCartItemResultList.Add(addCartItemResult);
                }

                // One result is added per posted item, null or not, so the counts match whenever
                // the loop ends without an exception, and true is returned.
                if (addCartItemResultList.Count == ApiConstants.itemListCartList.Count)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {

                System.Console.WriteLine(ex);
                throw;
            }
            return ItemsAdded;
        }

        /// <summary>
        /// Reads the guest cart's items. The guest quote ID is taken from the cache or created,
        /// stored in Global.GuestQuoteID and used in the path. A null reply, invalid JSON or any
        /// exception gives null.
        /// </summary>
        public async Task<List<AddToCartBundleResult>> LoadGuestOnlineCartItems()
        {
            List<AddToCartBundleResult> getUserCartItemsResult = null;
            try
            {
                Global.GuestQuoteID = await GetGuestQouteID();
                var builder = new UriBuilder(BaseUrl);
                builder.Path = new ApiConstants().Guest_AddToCart + Global.GuestQuoteID + "/items";

                string _stringReturn = await _genericRepository.GetAsyncReturnString(builder.ToString(), "");

                if (_stringReturn != null)
                {
                    try
                    {
                        getUserCartItemsResult = JsonConvert.DeserializeObject<List<AddToCartBundleResult>>(_stringReturn);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                return null;
            }
            return getUserCartItemsResult;
        }

        /// <summary>
        /// Reads the signed-in user's cart items with the given token. GetUserQouteID runs first
        /// and, on success, refreshes Global.UserProfile.QuoteID. The item request itself uses the
        /// fixed Users_GetUserCartItems path. Failures give null.
        /// </summary>
        public async Task<List<AddToCartBundleResult>> LoadUserOnlineCartItems(string UserToken)
        {
            List<AddToCartBundleResult> getUserCartItemsResult = null;
            try
            {
                var QuoteID = await GetUserQouteID(UserToken);
                var builder = new UriBuilder(BaseUrl);
                builder.Path = new ApiConstants().Users_GetUserCartItems;

                string _stringReturn = await _genericRepository.GetAsyncReturnString(builder.ToString(), UserToken);

                if (_stringReturn != null)
                {
                    try
                    {
                        getUserCartItemsResult = JsonConvert.DeserializeObject<List<AddToCartBundleResult>>(_stringReturn);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                return null;
            }
            return getUserCartItemsResult;
        }

        /// <summary>
        /// Reads the totals of the guest cart named by the argument, without a token. A null reply,
        /// invalid JSON or a failed request gives null.
        /// </summary>
        public async Task<CartTotalRootObject> GetGuestCartTotal(string GuestQuoteID)
        {
            CartTotalRootObject cartTotalRootObject = null;

            try
            {
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/guest-carts/" + GuestQuoteID + "/totals";

                string _stringReturn = await _genericRepository.GetAsyncReturnString(builder.ToString(), "");

                if (_stringReturn != null)
                {
                    try
                    {
                        cartTotalRootObject = JsonConvert.DeserializeObject<CartTotalRootObject>(_stringReturn);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }

            catch (Exception exception)
            {
                Console.WriteLine(exception);
                cartTotalRootObject = null;
            }

            return cartTotalRootObject;
        }

        /// <summary>
        /// Reads the totals of the user's cart by quote ID. The ID is fetched with the user token,
        /// but the totals request is sent with the admin token passed in. Failures give null.
        /// </summary>
        public async Task<CartTotalRootObject> GetUserCartTotal(string UserToken, string AdminToken)
        {
            CartTotalRootObject cartTotalRootObject = null;

            try
            {
                var QuoteID = await GetUserQouteID(UserToken);

                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/" + QuoteID + "/totals";

                string _stringReturn = await _genericRepository.GetAsyncReturnString(builder.ToString(), AdminToken);

                if (_stringReturn != null)
                {
                    try
                    {
                        cartTotalRootObject = JsonConvert.DeserializeObject<CartTotalRootObject>(_stringReturn);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }

            catch (Exception exception)
            {
                Console.WriteLine(exception);
                cartTotalRootObject = null;
            }

            return cartTotalRootObject;
        }

        /// <summary>
        /// Applies a coupon to the user's cart with a PUT that has no body, using the admin token.
        /// The coupon text is appended to the path as given.
        /// </summary>
        public async Task<bool> AddUserCoupon(string UserToken, string AdminToken, string Coupon)
        {
            bool isProceeded = false;

            try
            {
                var QuoteID = await GetUserQouteID(UserToken);

                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/" + QuoteID + "/coupons/" + Coupon;

                string _stringReturn = await _genericRepository.PutAsyncReturnString<object>(builder.ToString(), null, AdminToken);

                // The reply is compared after double quotes are removed, so a JSON true, sent with
                // quotes, counts as success. Anything else, a null reply or an exception gives
                // false.
                if (_stringReturn != null && _stringReturn.Replace("\"", "") == "true")
                {
                    isProceeded = true;
                }
                else
                {
                    isProceeded = false;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                isProceeded = false;
            }

            return isProceeded;
        }

        /// <summary>
        /// Adds one item to the guest cart. The guest quote ID is resolved first by blocking on
        /// GetGuestQouteID and is stored globally. The parsed reply is returned, or null on a null
        /// reply, invalid JSON or an exception.
        /// </summary>
        public async Task<AddToCartBundleResult> AddGuestOnlineCartItem(Item item)
        {
            AddToCartBundleResult addCartItemResult = null;
            try
            {
                Global.GuestQuoteID = Task.Run(async () => await GetGuestQouteID()).GetAwaiter().GetResult();

                var cartItemRootObject = new CartItemRootObject();
                cartItemRootObject.cartItem = new CartItem();
                cartItemRootObject.cartItem.sku = item.Sku;
                // A QuantityToAddToCart of 0 is sent as 1, and 3 is sent as 3.
                cartItemRootObject.cartItem.qty = item.QuantityToAddToCart == 0 ? 1 : item.QuantityToAddToCart;
                cartItemRootObject.cartItem.quote_id = Global.GuestQuoteID;

                var builder = new UriBuilder(BaseUrl);
                builder.Path = new ApiConstants().Guest_AddToCart + Global.GuestQuoteID + "/items";

                string _stringReturn = await _genericRepository.PostAsyncReturnString<CartItemRootObject>(builder.ToString(), cartItemRootObject, "");

                if (_stringReturn != null)
                {
                    try
                    {
                        addCartItemResult = JsonConvert.DeserializeObject<AddToCartBundleResult>(_stringReturn);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
                else
                {
                    addCartItemResult = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
            return addCartItemResult;
        }



        /// <summary>
        /// Adds one item to the signed-in user's cart. The quote ID is fetched with the UserToken
        /// argument, and the post itself carries the token held in Global.UserProfile. The quantity
        /// follows the same 0-means-1 rule as the guest version.
        /// </summary>
        public async Task<AddToCartBundleResult> AddUserOnlineCartItem(string UserToken, Item item)
        {
            AddToCartBundleResult addCartItemResult = null;
            try
            {
                var QuoteID = await GetUserQouteID(UserToken);

                var cartItemRootObject = new CartItemRootObject();
                cartItemRootObject.cartItem = new CartItem();
                cartItemRootObject.cartItem.sku = item.Sku;
                cartItemRootObject.cartItem.qty = item.QuantityToAddToCart == 0 ? 1 : item.QuantityToAddToCart;
                cartItemRootObject.cartItem.quote_id = QuoteID;


                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/mine/items";
                string _stringReturn = await _genericRepository.PostAsyncReturnString<CartItemRootObject>(builder.ToString(), cartItemRootObject, Global.UserProfile.UserToken);

                var strResult = _stringReturn;

                // If Global.UserProfile.UserToken reads -1 after the first post, the user is
                // signed in again with the stored name and password. Quotes are stripped from the
                // new token, a new quote ID is fetched and the item is posted once more. A failure
                // during this retry is logged, and the first reply is kept.
                if (Global.UserProfile != null)
                {
                    if (Global.UserProfile.UserToken == "-1")
                    {
                        try
                        {
                            var _userProfile = Global.UserProfile;
                            _stringReturn = await _authenticationService.AuthenticateUser(Global.UserProfile.UserName, Global.UserProfile.Password);
                            _userProfile.UserToken = _stringReturn;
                            Global.UserProfile.UserToken = Global.UserProfile.UserToken?.Replace("\"", "");
                            QuoteID = await GetUserQouteID(Global.UserProfile.UserToken);
                            cartItemRootObject.cartItem.quote_id = QuoteID;
                            _stringReturn = await _genericRepository.PostAsyncReturnString<CartItemRootObject>(builder.ToString(), cartItemRootObject, Global.UserProfile.UserToken);
                            strResult = _stringReturn;
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }
                }

                // A null reply gives null, and text that is not valid JSON also gives null.
                if (strResult != null)
                {
                    try
                    {
                        addCartItemResult = JsonConvert.DeserializeObject<AddToCartBundleResult>(strResult);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
                else
                {
                    addCartItemResult = null;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                return null;
            }
            return addCartItemResult;
        }

       

        /// <summary>
        /// Deletes a guest cart line by its cart item ID, after resolving the guest quote ID.
        /// </summary>
        public async Task<bool> DeleteGuestOnlineCartItem(string ItemID)
        {
            bool result = false;

            try
            {
                Global.GuestQuoteID = await GetGuestQouteID();

                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/guest-carts/" + Global.GuestQuoteID + "/items/" + ItemID;

                string _stringReturn = await _genericRepository.DeleteAsyncReturnString(builder.ToString(), "");

                // Success requires the reply to read true once double quotes are removed.
                // Otherwise, or on any exception, the result is false.
                if (!string.IsNullOrEmpty(_stringReturn) && _stringReturn.Replace("\"", "") == "true")
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                return result;
            }

            return result;
        }
        /// <summary>
        /// Stores a cart count in the cached cart list by writing it into every entry's Quantity.
        /// An empty or null list first gets one placeholder entry with an empty name and Id 0, so
        /// LoadCartCountFromLocalCache always finds index 0. Convert.ToInt32 turns null into 0 and
        /// throws on text that is not a number.
        /// </summary>
        public async Task SaveCartCountToLocalCache(string cartCountFirstLoad)
        {
            if (ApiConstants.itemListCartList == null || ApiConstants.itemListCartList.Count == 0)
            {
                ApiConstants.itemListCartList = new List<Item>() { new Item() { Name = "", Id = 0 } };
            }
            ApiConstants.itemListCartList?.Select(c =>
            {
                c.Quantity = Convert.ToInt32(cartCountFirstLoad);
                return c;
            })?.ToList();
            await Cache.InsertObject(CacheNameConstants.AllItems_CartList, ApiConstants.itemListCartList, DateTimeOffset.Now.AddDays(365));
        }

        /// <summary>
        /// Restores the cart list and count from the cache. Only a non-empty cached list is used,
        /// and the count is read from its first entry, since the writers above give every entry the
        /// same Quantity. A missing or empty list leaves both the static list and CartCount as they
        /// were.
        /// </summary>
        public async Task LoadCartCountFromLocalCache()
        {
            List<Item> itemListCartList = await GetFromCache<List<Item>>(CacheNameConstants.AllItems_CartList);

            if (itemListCartList != null)
            {
                if (itemListCartList.Count >= 1)
                {
                    ApiConstants.itemListCartList = itemListCartList;
                    GlobalResources.Current.CartCount = itemListCartList[0].Quantity;
                }
            }
        }

        /// <summary>
        /// Deletes one line from the signed-in user's cart with the given token. The result is true
        /// only when the reply reads true without its quotes, and false on any other reply or
        /// exception.
        /// </summary>
        public async Task<bool> DeleteUserOnlineCartItem(string UserToken, string ItemID)
        {
            bool result = false;

            try
            {
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/mine/items/" + ItemID;

                string _stringReturn = await _genericRepository.DeleteAsyncReturnString(builder.ToString(), UserToken);

                if (!string.IsNullOrEmpty(_stringReturn) && _stringReturn.Replace("\"", "") == "true")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Changes the quantity of a guest cart line with a PUT on its cart item ID, after
        /// resolving the guest quote ID. The sku and quote_id come from the item, as set by
        /// SaveCartItem. Qty must parse as a whole number: 2 sends 2, while text such as two throws
        /// inside the try and gives null. An empty reply leaves null.
        /// </summary>
        public async Task<AddToCartBundleResult> UpdateGuestOnlineCartItemQty(Item itemMenu, string Qty)
        {
            AddToCartBundleResult addCartItemResult = null;

            try
            {
                Global.GuestQuoteID = await GetGuestQouteID();

                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/guest-carts/" + Global.GuestQuoteID + "/items/" + itemMenu.CartItemID.ToString();

                var UpdateCartItemRootObject = new UpdateCartItemRootObject();
                UpdateCartItemRootObject.cartItem = new CartItem();
                UpdateCartItemRootObject.cartItem.sku = itemMenu.Sku;
                UpdateCartItemRootObject.cartItem.quote_id = itemMenu.quote_id;
                UpdateCartItemRootObject.cartItem.qty = Convert.ToInt32(Qty);

                string _stringReturn = await _genericRepository.PutAsyncReturnString<UpdateCartItemRootObject>(builder.ToString(), UpdateCartItemRootObject, "");
                if (!string.IsNullOrEmpty(_stringReturn))
                {
                    try
                    {
                        addCartItemResult = JsonConvert.DeserializeObject<AddToCartBundleResult>(_stringReturn);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                return null;
            }
            return addCartItemResult;
        }

        /// <summary>
        /// Request body whose only property, cartItem, carries sku, quote_id and qty for the two
        /// quantity update calls.
        /// </summary>
        private class UpdateCartItemRootObject
        {
            public CartItem cartItem { get; set; }
        }

        /// <summary>
        /// Performs the same update for a signed-in user on carts/mine/items with the given token.
        /// No quote lookup is made, so itemMenu.quote_id is sent as it stands.
        /// </summary>
        public async Task<AddToCartBundleResult> UpdateUserOnlineCartItemQty(string UserToken, Item itemMenu, string Qty)
        {
            AddToCartBundleResult addCartItemResult = null;

            try
            {
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/mine/items/" + itemMenu.CartItemID.ToString();

                var UpdateCartItemRootObject = new UpdateCartItemRootObject();
                UpdateCartItemRootObject.cartItem = new CartItem();
                UpdateCartItemRootObject.cartItem.sku = itemMenu.Sku;
                UpdateCartItemRootObject.cartItem.quote_id = itemMenu.quote_id;
                UpdateCartItemRootObject.cartItem.qty = Convert.ToInt32(Qty);

                string _stringReturn = await _genericRepository.PutAsyncReturnString<UpdateCartItemRootObject>(builder.ToString(), UpdateCartItemRootObject, UserToken);
                if (!string.IsNullOrEmpty(_stringReturn))
                {
                    try
                    {
                        addCartItemResult = JsonConvert.DeserializeObject<AddToCartBundleResult>(_stringReturn);
                    }
                    catch (Exception ex)
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                return null;
            }
            return addCartItemResult;
        }

        /// <summary>
        /// Empties the user's server cart one line at a time. It lists the lines, deletes each by
        /// item_id and counts the replies that read true once double quotes are removed. It returns
        /// true only when every line was deleted, and an empty cart gives 0 equals 0, so also true.
        /// Any failure, including a null list or a null delete reply, is logged and rethrown.
        /// </summary>
        public async Task<bool> DeleteUserOnlineCartItemsList(string UserToken)
        {
            bool result = false;
            try
            {
                var builder = new UriBuilder(BaseUrl);
                builder.Path = new ApiConstants().Users_GetUserCartItems;

                List<AddToCartBundleResult> getUserCartItemsResult = await _genericRepository.GetAsync<List<AddToCartBundleResult>>(builder.ToString(), UserToken);

                var itemsCount = getUserCartItemsResult.Count();
                var iDeletedItemsCount = 0;

                foreach (var x in getUserCartItemsResult)
                {
                    UriBuilder deleteBuilder = new UriBuilder(BaseUrl);
                    deleteBuilder.Path = "rest/V1/carts/mine/items/" + x.item_id;
                    builder = deleteBuilder;

                    string _stringReturn = await _genericRepository.DeleteAsync(builder.ToString(), UserToken);

                    if (_stringReturn.Replace("\"", "") == "true")
                    {
                        iDeletedItemsCount++;
                    }
                }

                if (itemsCount == iDeletedItemsCount)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Asks the server for the user's active cart ID by posting an empty body to carts/mine. An
        /// exception, including one from a null profile, returns the empty string.
        /// </summary>
        public async Task<string> GetUserQouteID(string UserToken)
        {
            string result = "";
            try
            {
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/mine";

                string _stringReturn = await _genericRepository.PostAsyncReturnString<LoginModel>(builder.ToString(), null, UserToken);

                if (!string.IsNullOrEmpty(_stringReturn))
                {
                    // The reply without its quotes is stored in the profile. An empty reply keeps
                    // the ID stored before, and that older value is returned.
                    Global.UserProfile.QuoteID = _stringReturn.Replace("\"", "");
                }
                result = Global.UserProfile.QuoteID;
            }
            catch (Exception ex)
            {
                return result;
            }

            return result;
        }

        /// <summary>
        /// Returns the guest cart ID, reusing the cached one unless EmptyGuestQouteID is true.
        /// Otherwise it creates a new guest cart by posting to guest-carts. An exception returns
        /// the empty string.
        /// </summary>
        public async Task<string> GetGuestQouteID(bool EmptyGuestQouteID = false)
        {
            var QuonteID = "";
            try
            {
                var GuestQuoteID = await GetFromCache<string>(CacheNameConstants.GuestQuoteID);
                if (GuestQuoteID != null && EmptyGuestQouteID == false)
                {
                    Global.GuestQuoteID = GuestQuoteID;
                    return Global.GuestQuoteID;
                }
                else
                {
                    var builder = new UriBuilder(BaseUrl);
                    builder.Path = "rest/V1/guest-carts";

                    string _stringReturn = await _genericRepository.PostAsyncReturnString<LoginModel>(builder.ToString(), null, "");

                    if (!string.IsNullOrEmpty(_stringReturn))
                    {
                        // The new ID, without quotes, goes into Global.GuestQuoteID and the cache
                        // for one year. An empty reply leaves Global.GuestQuoteID as it was, and
                        // that value is returned.
                        Global.GuestQuoteID = _stringReturn.Replace("\"", "");
                        await Cache.InsertObject(CacheNameConstants.GuestQuoteID, Global.GuestQuoteID, DateTimeOffset.Now.AddYears(1));
                    }

                    QuonteID = Global.GuestQuoteID;
                }
            }
            catch (Exception ex)
            {
                return QuonteID;
            }
            return QuonteID;
        }

        #endregion WishList

        /// <summary>
        /// Loads one product by SKU with the admin token, signing in only when none is held. The
        /// parsed product gets its brand filled by LoadBrandName. A null reply or invalid JSON
        /// gives null. Request failures are not caught here and reach the caller.
        /// </summary>
        public async Task<ItemDetails> Item_GetBySku(string sku)
        {

            // A plus sign is written as %2B in the path, so A+B becomes A%2BB.
            if (sku.IndexOf("+", StringComparison.Ordinal) != -1)
            {
                sku = sku.Replace("+", "%2B");
            }
            ItemDetails item = null;

            var builder = new UriBuilder(BaseUrl);
            builder.Path = new ApiConstants().Item_GetBySku + sku;

            if (string.IsNullOrEmpty(Global.AdminToken))
            {
                await _authenticationService.AuthenticateAdmin();
            }

            string _stringReturn = await _genericRepository.GetAsyncReturnStringForSku(builder.ToString(), Global.AdminToken);

            if (_stringReturn != null)
            {
                try
                {
                    item = JsonConvert.DeserializeObject<ItemDetails>(_stringReturn);
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            if (item != null)
            {
                LoadBrandName(item);
            }
            return item;
        }

        /// <summary>
        /// Sets brand to the name of a category whose ID appears in the product's category_ids
        /// attribute. Each ID is compared with every entry of ApiConstants.categoryList, and each
        /// match overwrites brand, so the last matching ID in the attribute wins. Without the
        /// attribute or a loaded category list, brand stays as it was.
        /// </summary>
        void LoadBrandName(ItemDetails itemDeatils)
        {
            var attBrand = itemDeatils.custom_attributes.Where(x => x.attribute_code == "category_ids").Select(x => x.value).SingleOrDefault();
            string[] BrandIDArr = new string[] { };

            if (attBrand != null)
            {
                // Quotes, brackets, newlines and spaces are stripped before splitting on commas,
                // so the text ["3", "7"] becomes the IDs 3 and 7, and empty pieces are dropped.
                BrandIDArr = attBrand.ToString().Replace("\"", "").Replace("[", "").Replace("]", "").Replace("\n", "").Replace(" ", "").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            }
            if (ApiConstants.categoryList != null)
            {
                for (var i = 0; i < BrandIDArr.Length; i++)
                {
                    var siggleID = BrandIDArr[i];
                    foreach (var category in ApiConstants.categoryList)
                    {
                        if (category.id == Convert.ToInt32(siggleID.Trim()))
                        {
                            itemDeatils.brand = category.name;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists the child products of a configurable product by SKU with the admin token, signing
        /// in only when none is held. The SKU is placed in the path as given.
        /// </summary>
        public async Task<List<ItemDetails>> Item_GetConfigurableChildernBySku(string Sku)
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = "rest/V1/configurable-products/" + Sku + "/children";

            if (string.IsNullOrEmpty(Global.AdminToken))
            {
                await _authenticationService.AuthenticateAdmin();
            }
            return await _genericRepository.GetAsync<List<ItemDetails>>(builder.ToString(), Global.AdminToken);
        }

        /// <summary>
        /// Fetches a CMS page by ID and wraps its content in a minimal HTML document. The content
        /// is inserted as HTML, not as text. Failures, including a null page, are logged and
        /// rethrown.
        /// </summary>
        public async Task<string> GetWebViewPageContent(string pageID)
        {
            string htmlContent = string.Empty;
            var builder = new UriBuilder(BaseUrl);
            builder.Path = new ApiConstants().GetWebViewPageContent_Endpoint + pageID;

            if (string.IsNullOrEmpty(Global.AdminToken))
            {
                await _authenticationService.AuthenticateAdmin();
            }
            try
            {
                var cmsContent = await _genericRepository.GetAsync<HtmlContentPage>(builder.ToString(), Global.AdminToken);
                // The paragraph is aligned right for right-to-left sessions and left otherwise.
                var pageDir = Helper.IsRtl ? "right" : "left";
                htmlContent = "<html><head></head><body><p align='"+ pageDir + "'>" + cmsContent.content + "</p></body></html>";
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }

            return htmlContent;
        }

        /// <summary>
        /// Reads the notification setting saved by SetNotificationStatus and mirrors it into
        /// ApiConstants.AllowNotification.
        /// </summary>
        public async Task<bool> GetNotificationStatus()
        {
            string notificationStatus = null;
            if (Application.Current.Properties.ContainsKey("NotificationStatus"))
            {
                notificationStatus = Application.Current.Properties["NotificationStatus"]?.ToString();
            }
            // A missing or empty value counts as allowed, so notifications are on by default. Once
            // a value is saved, only the exact text true keeps them on, and false or anything else
            // turns them off.
            if (string.IsNullOrEmpty(notificationStatus))
            {
                ApiConstants.AllowNotification = true;
                return true;
            }
            else if (notificationStatus == "true")
            {
                ApiConstants.AllowNotification = true;
                return true;
            }
            else
            {
                ApiConstants.AllowNotification = false;
                return false;
            }
        }

        /// <summary>
        /// Saves the language code in application properties and waits for the save.
        /// GetCurrentLanguage reads it back.
        /// </summary>
        public async Task SetCurrentLanguage(string lang)
        {
            Application.Current.Properties["CurrentLanguage"] = lang;
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Returns the saved language code, or en when none is saved or the value is empty.
        /// </summary>
        public async Task<string> GetCurrentLanguage()
        {
            string currentLanguage = null;
            if (Application.Current.Properties.ContainsKey("CurrentLanguage"))
            {
                currentLanguage = Application.Current.Properties["CurrentLanguage"]?.ToString();
            }
            if (string.IsNullOrEmpty(currentLanguage))
            {
                currentLanguage = "en";
                return currentLanguage;
            }
            else
            {
                return currentLanguage;
            }
        }

        /// <summary>
        /// Saves the choice as the text true or false, the two values GetNotificationStatus tells
        /// apart.
        /// </summary>
        public void SetNotificationStatus(bool isNotificationChecked)
        {

            var isChecked = "false";
            if (isNotificationChecked)
            {
                isChecked = "true";
            }

            Application.Current.Properties["NotificationStatus"] = isChecked;
            Application.Current.SavePropertiesAsync();

        }

        /// <summary>
        /// Creates a hosted payment page by posting the data as form fields to the PayTabs
        /// create_pay_page endpoint, with no token. The reply is parsed into PayTabPageResult. A
        /// null reply or any exception, including invalid JSON, gives null.
        /// </summary>
        public async Task<PayTabPageResult> CreatePayTabPage(PayTabPageData payTabPageData)
        {
            try
            {
                var builder = new UriBuilder("https://www.paytabs.com/");
                builder.Path = "apiv2/create_pay_page";

                string _stringReturn = await _genericRepository.PostAsyncAsFormDataReturnString<PayTabPageData>(builder.ToString(), payTabPageData, "");

                if (_stringReturn != null)
                {
                    return JsonConvert.DeserializeObject<PayTabPageResult>(_stringReturn);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Checks a payment with the PayTabs verify_payment endpoint by posting form fields. The
        /// reply is parsed the same way, and a null reply or any failure gives null.
        /// </summary>
        public async Task<VerifyPaymentResult> VerifyPayTabPayment(VerifyPaymentData verifyPaymentData)
        {
            try
            {
                var builder = new UriBuilder("https://www.paytabs.com/");
                builder.Path = "apiv2/verify_payment";

                string _stringReturn = await _genericRepository.PostAsyncAsFormDataReturnString<VerifyPaymentData>(builder.ToString(), verifyPaymentData, "");

                if (_stringReturn != null)
                {
                    return JsonConvert.DeserializeObject<VerifyPaymentResult>(_stringReturn);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Adds a status comment to an order with the admin token already held, since no sign-in
        /// happens here. The same data is posted to the order's emails endpoint only when the
        /// comment reply text equals true. Exceptions are logged.
        /// </summary>
        public async Task<OrderChangeStatusResult> ChangeOrderStatus(OrderChangeStatusData orderChangeStatusData, string orderId)
        {
            try
            {
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/orders/" + orderId + "/comments";
                string _stringReturn = await _genericRepository.PostAsyncReturnString<OrderChangeStatusData>(builder.ToString(), orderChangeStatusData, Global.AdminToken);
                if (_stringReturn != null && _stringReturn == "true")
                {
                    builder.Path = "rest/V1/orders/" + orderId + "/emails";
                    _stringReturn = await _genericRepository.PostAsyncReturnString<OrderChangeStatusData>(builder.ToString(), orderChangeStatusData, Global.AdminToken);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }
            return null;
        }

        /// <summary>
        /// Sets the guest cart's billing address from the selected address and marks it for use as
        /// the shipping address too. The cart is the one in Global.GuestQuoteID, so a guest quote
        /// must exist first. The raw reply text is returned. A null reply or any exception gives
        /// null, and a null address fails on region_id and also gives null.
        /// </summary>
        public async Task<string> BillingAddress(Address selectedAddress)
        {
            try
            {
                var BillingInformationRootObject = new BillingInformationRootObject()
                {
                    address = new BillingAddress2()
                    {
                        region = selectedAddress?.region_code,
                        region_id = selectedAddress.region_id,
                        region_code = selectedAddress?.region_code,
                        country_id = selectedAddress?.country_id,
                        street = selectedAddress?.street,
                        postcode = selectedAddress?.postcode,
                        city = selectedAddress?.city,
                        firstname = selectedAddress?.firstname,
                        lastname = selectedAddress?.lastname,
                        customer_id = 0,
                        email = selectedAddress?.email,
                        telephone = selectedAddress?.telephone,
                        same_as_billing = 1
                    },
                    useForShipping = true
                };

                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/guest-carts/" + Global.GuestQuoteID + "/billing-address";
                string _stringReturn = await _genericRepository.PostAsyncReturnString<BillingInformationRootObject>(builder.ToString(), BillingInformationRootObject, "");
                if (_stringReturn != null)
                {
                    return _stringReturn;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine();
                return null;
            }
            return null;
        }

        /// <summary>
        /// Lists shipping methods for the guest cart with no token. A null reply gives null, and
        /// invalid JSON is logged and gives null. Request failures are not caught and reach the
        /// caller.
        /// </summary>
        public async Task<List<ShippingMethodResult>> GetShippingMethods_Guest()
        {
            {
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/guest-carts/" + Global.GuestQuoteID + "/shipping-methods";
                List<ShippingMethodResult> shippingMethodResult = null;
                string _stringReturn = await _genericRepository.GetAsyncReturnString(builder.ToString(), "");

                if (_stringReturn != null)
                {
                    try
                    {
                        shippingMethodResult = JsonConvert.DeserializeObject<List<ShippingMethodResult>>(_stringReturn);

                        return shippingMethodResult;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        return null;
                    }
                }
                else
                {
                    return shippingMethodResult;
                }
            }
        }

        /// <summary>
        /// Sends the guest cart's shipping address together with the method and carrier codes taken
        /// from the address, and parses the reply. The request carries the admin token. Invalid
        /// JSON is logged and gives null, and a null reply, a null address or any other failure
        /// also gives null.
        /// </summary>
        public async Task<ShippingInformationRootObject> ShippingAddress(Address selectedAddress)
        {
            try
            {
                var ShippingAddressRootObject = new ShippingAddressRootObject2()
                {
                    addressInformation = new AddressInformation2()
                    {
                        shipping_address = new BillingAddress2()
                        {
                            region = selectedAddress?.region_code,
                            region_id = selectedAddress.region_id,
                            region_code = selectedAddress?.region_code,
                            country_id = selectedAddress?.country_id,
                            street = selectedAddress?.street,
                            postcode = selectedAddress?.postcode,
                            city = selectedAddress?.city,
                            firstname = selectedAddress?.firstname,
                            lastname = selectedAddress?.lastname,
                            email = selectedAddress?.email,
                            telephone = selectedAddress?.telephone,
                            same_as_billing = 1
                        },
                        shipping_method_code = selectedAddress?.method_code,
                        shipping_carrier_code = selectedAddress?.carrier_code,
                    }

                };
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/guest-carts/" + Global.GuestQuoteID + "/shipping-information";
                string _stringReturn = await _genericRepository.PostAsyncReturnString<ShippingAddressRootObject2>(builder.ToString(), ShippingAddressRootObject, Global.AdminToken);
                if (_stringReturn != null)
                {
                    try
                    {
                        return JsonConvert.DeserializeObject<ShippingInformationRootObject>(_stringReturn);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                    return null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine();
                return null;
            }
            return null;
        }

        /// <summary>
        /// Submits the guest cart's payment with the customer's email. The one payment method
        /// string fills method, po_number and the single additional_data entry, and agreement_ids
        /// holds the fixed value 1. Returns the raw reply text, or null on a null reply or an
        /// exception.
        /// </summary>
        public async Task<string> PaymentInformation(Address selectedAddress, string paymentMethod)
        {
            try
            {
                var PaymentInformationRootObject = new PaymentInformationRootObject()
                {
                    email = selectedAddress?.email,
                    paymentMethod = new PaymentMethod()
                    {
                        po_number = paymentMethod,
                        method = paymentMethod,
                        additional_data = new List<string>() {paymentMethod },
                        extension_attributes = new ExtensionAttributes3()
                        {
                            agreement_ids = new List<string>() { "1" }
                        }
                    }
                };
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/guest-carts/" + Global.GuestQuoteID + "/payment-information";
                string _stringReturn = await _genericRepository.PostAsyncReturnString<PaymentInformationRootObject>(builder.ToString(), PaymentInformationRootObject, Global.AdminToken);
                if (_stringReturn != null)
                {
                    return _stringReturn;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine();
                return null;
            }
            return null;
        }

        /// <summary>
        /// Signed-in version of BillingAddress. It sends the same body to carts/mine with the token
        /// from Global.UserProfile, and a missing profile sends a null token.
        /// </summary>
        public async Task<string> BillingAddress_User(Address selectedAddress)
        {
            try
            {
                var BillingInformationRootObject = new BillingInformationRootObject()
                {
                    address = new BillingAddress2()
                    {
                        region = selectedAddress?.region_code,
                        region_id = selectedAddress.region_id,
                        region_code = selectedAddress?.region_code,
                        country_id = selectedAddress?.country_id,
                        street = selectedAddress?.street,
                        postcode = selectedAddress?.postcode,
                        city = selectedAddress?.city,
                        firstname = selectedAddress?.firstname,
                        lastname = selectedAddress?.lastname,
                        customer_id = 0,
                        email = selectedAddress?.email,
                        telephone = selectedAddress?.telephone,
                        same_as_billing = 1
                    },
                    useForShipping = true
                };

                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/mine/billing-address";
                string _stringReturn = await _genericRepository.PostAsyncReturnString<BillingInformationRootObject>(builder.ToString(), BillingInformationRootObject, Global.UserProfile?.UserToken);
                if (_stringReturn != null)
                {
                    return _stringReturn;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine();
                return null;
            }
            return null;
        }

        /// <summary>
        /// Lists shipping methods for the signed-in user's cart, with the same null and error
        /// handling as the guest version.
        /// </summary>
        public async Task<List<ShippingMethodResult>> GetShippingMethods_User()
        {
            {
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/mine/shipping-methods";
                List<ShippingMethodResult> shippingMethodResult = null;
                string _stringReturn = await _genericRepository.GetAsyncReturnString(builder.ToString(), Global.UserProfile?.UserToken);

                if (_stringReturn != null)
                {
                    try
                    {
                        shippingMethodResult = JsonConvert.DeserializeObject<List<ShippingMethodResult>>(_stringReturn);

                        return shippingMethodResult;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        return null;
                    }
                }
                else
                {
                    return shippingMethodResult;
                }
            }
        }

        /// <summary>
        /// Signed-in version of ShippingAddress, sent to carts/mine with the profile's token. A
        /// null address throws at the method_code check, and the catch returns null.
        /// </summary>
        public async Task<ShippingInformationRootObject> ShippingAddress_User(Address selectedAddress)
        {
            try
            {
                if (string.IsNullOrEmpty(selectedAddress.method_code))
                {
                    // Missing method and carrier codes default to tablerate. The defaults are
                    // written into the caller's address object, so they remain after the call.
                    selectedAddress.method_code = "tablerate";
                }
                if (string.IsNullOrEmpty(selectedAddress.carrier_code))
                {
                    selectedAddress.carrier_code = "tablerate";
                }

                var ShippingAddressRootObject = new ShippingAddressRootObject2()
                {
                    addressInformation = new AddressInformation2()
                    {
                        shipping_address = new BillingAddress2()
                        {
                            region = selectedAddress?.region_code,
                            region_id = selectedAddress.region_id,
                            region_code = selectedAddress?.region_code,
                            country_id = selectedAddress?.country_id,
                            street = selectedAddress?.street,
                            postcode = selectedAddress?.postcode,
                            city = selectedAddress?.city,
                            firstname = selectedAddress?.firstname,
                            lastname = selectedAddress?.lastname,
                            email = selectedAddress?.email,
                            telephone = selectedAddress?.telephone,
                            same_as_billing = 1
                        },
                        shipping_method_code = selectedAddress.method_code,
                        shipping_carrier_code = selectedAddress.carrier_code,
                    }
                };
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/mine/shipping-information";
                string _stringReturn = await _genericRepository.PostAsyncReturnString<ShippingAddressRootObject2>(builder.ToString(), ShippingAddressRootObject, Global.UserProfile?.UserToken);
                if (_stringReturn != null)
                {
                    try
                    {
                        return JsonConvert.DeserializeObject<ShippingInformationRootObject>(_stringReturn);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                    return null;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine();
                return null;
            }
            return null;
        }

        /// <summary>
        /// Signed-in version of PaymentInformation. It posts the same body to carts/mine with the
        /// profile's token.
        /// </summary>
        public async Task<string> PaymentInformation_User(Address selectedAddress, string paymentMethod)
        {
            try
            {
                var PaymentInformationRootObject = new PaymentInformationRootObject()
                {
                    email = selectedAddress?.email,
                    paymentMethod = new PaymentMethod()
                    {
                        po_number = paymentMethod,
                        method = paymentMethod,
                        additional_data = new List<string>() { paymentMethod },
                        extension_attributes = new ExtensionAttributes3()
                        {
                            agreement_ids = new List<string>() { "1" }
                        }
                    }
                };
                var builder = new UriBuilder(BaseUrl);
                builder.Path = "rest/V1/carts/mine/payment-information";
                string _stringReturn = await _genericRepository.PostAsyncReturnString<PaymentInformationRootObject>(builder.ToString(), PaymentInformationRootObject, Global.UserProfile?.UserToken);
                if (_stringReturn != null)
                {
                    return _stringReturn;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine();
                return null;
            }
            return null;
        }

        /// <summary>
        /// Gets a payment URL for the user's cart in two steps. It first submits payment
        /// information with method knet and the cart ID from Global.UserProfile.QuoteID, which must
        /// parse as an integer. Nothing is caught, so a null profile, a non-numeric quote ID, a
        /// null reply or a failed request throws to the caller.
        /// </summary>
        public async Task<string> GetUserPaymentURL()
        {
            UserPaymentURLResult UserPaymentURLResult;

            var paymentMethodRootObject = new PaymentMethodRootObject();
            paymentMethodRootObject.cart_id = Convert.ToInt32(Global.UserProfile.QuoteID);
            paymentMethodRootObject.paymentMethod = new PaymentMethod();
            paymentMethodRootObject.paymentMethod.method = "knet";

            var builder = new UriBuilder(BaseUrl);
            builder.Path = "rest/V1/carts/mine/payment-information";
            string _stringReturn = await _genericRepository.PostAsyncReturnString<PaymentMethodRootObject>(builder.ToString(), paymentMethodRootObject, Global.UserProfile.UserToken);

            builder = new UriBuilder(BaseUrl);
            // The first reply, with double quotes removed, becomes the last path segment of the
            // knet makepayment request, whose url field is returned.
            builder.Path = "knet/payment/makepayment/quate_id/" + _stringReturn.Replace("\"", "");

            UserPaymentURLResult = await _genericRepository.GetAsync<UserPaymentURLResult>(builder.ToString(), Global.UserProfile.UserToken);
            return UserPaymentURLResult.url;
        }

        /// <summary>
        /// Looks up a country by code on a public country information service, with the code
        /// appended to the path as given. A null reply or any failure gives null.
        /// </summary>
        public async Task<CountryCodeResult> GetCountryCode(string code)
        {
            try
            {
                var builder = new UriBuilder("https://restcountries.eu/");
                builder.Path = "rest/v2/alpha/" + code;

                string _stringReturn = await _genericRepository.GetAsyncReturnString(builder.ToString(), "");

                if (_stringReturn != null)
                {
                    return JsonConvert.DeserializeObject<CountryCodeResult>(_stringReturn);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Sends the contact form as four path segments, name, email, telephone and comment, with a
        /// GET and no token. A null field makes EscapeDataString throw before the try, so that
        /// error reaches the caller. Request failures inside the try are logged and give null.
        /// </summary>
        public async Task<ContactUsRespons> ContactUs(ContactUsRequest contactUsRequest)
        {
            // Each value is escaped twice, as GetAsync decodes the address once, so that it stays
            // one path segment whatever characters the user typed.
            UriBuilder builder = new UriBuilder(BaseUrl)
            {
                Path = "rest/V1/contactus/" + Uri.EscapeDataString(Uri.EscapeDataString(contactUsRequest.contactForm_name)) + "/" + Uri.EscapeDataString(Uri.EscapeDataString(contactUsRequest.contactForm_email)) + "/" +
                    Uri.EscapeDataString(Uri.EscapeDataString(contactUsRequest.contactForm_telephone)) + "/" + Uri.EscapeDataString(Uri.EscapeDataString(contactUsRequest.contactForm_comment))
            };
            try
            {
                return await _genericRepository.GetAsync<ContactUsRespons>(builder.ToString(), "");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Lists the signed-in user's orders whose status is complete, matching customer_id to
        /// Global.UserProfile.UserId. The admin token is refreshed before every call. A null
        /// profile throws before the try, and request failures are logged and give null.
        /// </summary>
        public async Task<OrderHistoryResult> LoadUserOrderHistory()
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = "rest/V1/orders?searchCriteria[filter_groups][0][filters][0][field]=customer_id&searchCriteria[filter_groups][0][filters][0][value]=" + Global.UserProfile.UserId.ToString() +
                    "&searchCriteria[filter_groups][0][filters][0][condition_type]=eq" +
                    "&searchCriteria[filter_groups][1][filters][0][field]=status&searchCriteria[filter_groups][1][filters][0][value]=complete" +
                    "&searchCriteria[filter_groups][1][filters][0][condition_type]=eq";
            try
            {
                await _authenticationService.AuthenticateAdmin();
                return await _genericRepository.GetAsync<OrderHistoryResult>(builder.ToString(), Global.AdminToken);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Runs the same query for orders still in progress, keeping those whose status is none of
        /// complete, pending_payment, canceled or closed.
        /// </summary>
        public async Task<OrderHistoryResult> LoadUserOrderCurrent()
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = "rest/V1/orders?searchCriteria[filter_groups][0][filters][0][field]=customer_id&searchCriteria[filter_groups][0][filters][0][value]=" + Global.UserProfile.UserId.ToString() +
                    "&searchCriteria[filter_groups][0][filters][0][condition_type]=eq" +
                    "&searchCriteria[filter_groups][1][filters][0][field]=status&searchCriteria[filter_groups][1][filters][0][value]=complete,pending_payment,canceled,closed" +
                    "&searchCriteria[filter_groups][1][filters][0][condition_type]=nin";
            try
            {
                await _authenticationService.AuthenticateAdmin();
                return await _genericRepository.GetAsync<OrderHistoryResult>(builder.ToString(), Global.AdminToken);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Lists shipments whose order_id equals the given order entity ID, with a refreshed admin
        /// token. A null ID leaves the value empty. Failures give null.
        /// </summary>
        public async Task<OrderTrackResult> LoadUserOrderTrack(int? itemEntityId)
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = "rest/V1/shipments?searchCriteria[filter_groups][2][filters][1][field]=order_id" +
                "&searchCriteria[filter_groups][2][filters][1][value]=" + itemEntityId +
                "&searchCriteria[filter_groups][2][filters][1][condition_type]=eq" ;
            try
            {
                await _authenticationService.AuthenticateAdmin();
                return await _genericRepository.GetAsync<OrderTrackResult>(builder.ToString(), Global.AdminToken);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Asks the server to reorder the given order by posting an empty body with the user's
        /// token. Returns the raw reply text, or null on failure.
        /// </summary>
        public async Task<string> LoadUserReOrder(int? itemEntityId)
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = "rest/V1/reorder/" + itemEntityId;
            try
            {
                return await _genericRepository.PostAsyncReturnString<string>(builder.ToString(), null, Global.UserProfile.UserToken);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>
        /// Lists payment methods for the cart in Global.GuestQuoteID through the carts path with
        /// the admin token. A null reply, invalid JSON or a null list gives null. Request failures
        /// are not caught.
        /// </summary>
        public async Task<List<PaymentMethodResult>> GetPaymentMethods()
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = "rest/V1/carts/" + Global.GuestQuoteID + "/payment-methods";
            string _stringReturn = await _genericRepository.GetAsyncReturnString(builder.ToString(), Global.AdminToken);

            if (_stringReturn != null)
            {
                try
                {
                    var paymentMethodResult = JsonConvert.DeserializeObject<List<PaymentMethodResult>>(_stringReturn);
                    if (paymentMethodResult != null)
                    {
                        return paymentMethodResult;
                    }
                }
                catch (Exception ex)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Fetches the KNet redirect data with a GET on a fixed path and no token. Failures are
        /// logged and rethrown.
        /// </summary>
        public async Task<PaymentRedirectKNetResponse> PaymentRedirectKNet()
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = "" + $"knet/payment/redirect/geturl/1";
            try
            {
                return await _genericRepository.GetAsync<PaymentRedirectKNetResponse>(builder.ToString(), "");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Posts with no body and no token to the KNet makepayment path and parses the reply.
        /// Failures are logged and rethrown.
        /// </summary>
        public async Task<MakePaymentNetResponse> MakePaymentKNet()
        {

            var builder = new UriBuilder(BaseUrl);

            builder.Path = "" + $"knet/payment/makepayment/geturl/1";

            try
            {
                return await _genericRepository.PostAsync<MakePaymentNetResponse>(builder.ToString(), null, "");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Loads one order by ID with the admin token already held, since no sign-in happens here.
        /// Failures are logged and rethrown.
        /// </summary>
        public async Task<OrderStatusResponse> GetOrderStatus(string orderId)
        {
            var builder = new UriBuilder(BaseUrl);
            builder.Path = $"rest/V1/orders/" + orderId;
            try
            {
                return await _genericRepository.GetAsync<OrderStatusResponse>(builder.ToString(), Global.AdminToken);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }
    }

}
