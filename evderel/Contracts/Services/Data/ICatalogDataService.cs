/*
 * Declares the data-access contract for catalog browsing, favourites, cart, checkout, payment,
 * orders, app properties and a local cache. Nearly every member is asynchronous and returns a
 * model object, string or bool. Cart and checkout operations come in guest and signed-in forms:
 * the signed-in forms either take a user token or end in _User. Tokens and quote IDs travel as
 * plain strings that the caller passes in, and GetGuestQouteID and GetUserQouteID return quote IDs
 * in that same string form.
 */
using evderel.Constants;
using evderel.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using evderel.MagentoModels;

namespace evderel.Contracts.Services.Data
{
    public interface ICatalogDataService
    {
        Task<bool> SaveFavouriteItem(Item itemMenu, OperationType operationType);
        Task<IEnumerable<Item>> GetAllItems_Cart_Async();
        /// <summary>
        /// Like SaveFavouriteItem, this takes an item and an OperationType, but it returns the cart
        /// totals object rather than a bool.
        /// </summary>
        Task<CartTotalRootObject> SaveCartItem(Item itemMenu, OperationType operationType);
        Task<List<Item>> GetAllItems_SearchItems_Async(SearchList searchList);
        Task<ItemDetails> Item_GetBySku(string Sku);
        Task<string> GetAppProperty(string Key);
        Task<string> GetWebViewPageContent(string pageID);
        /// <summary>
        /// This setter is synchronous, while the matching GetNotificationStatus must be awaited.
        /// </summary>
        void SetNotificationStatus(bool isNotificationChecked);
        Task<ContactUsRespons> ContactUs(ContactUsRequest contactUsRequest);
        Task<bool> GetNotificationStatus();
        Task<List<AddToCartBundleResult>> LoadUserOnlineCartItems(string UserToken);
        /// <summary>
        /// The quantity is passed as a string, not a number, here and in
        /// UpdateGuestOnlineCartItemQty, and the guest form takes no token.
        /// </summary>
        Task<AddToCartBundleResult> UpdateUserOnlineCartItemQty(string userToken, Item itemMenu, string Qty);
        /// <summary>
        /// This call needs both a user token and an admin token, and GetUserCartTotal takes the
        /// same pair.
        /// </summary>
        Task<bool> AddUserCoupon(string UserToken, string AdminToken, string Coupon);
        Task<CartTotalRootObject> GetUserCartTotal(string UserToken, string adminToken);
        Task<List<CategorySharedList>> LoadParentChildCategoryList_Async();
        /// <summary>
        /// The flag is optional and defaults to false, so a call with no argument passes false.
        /// </summary>
        Task<string> GetGuestQouteID(bool EmptyGuestQouteID = false);
        Task<CartTotalRootObject> GetGuestCartTotal(string guestQuoteId);
        Task<List<AddToCartBundleResult>> LoadGuestOnlineCartItems();
        Task<AddToCartBundleResult> UpdateGuestOnlineCartItemQty(Item itemMenu, string Qty);
        Task<AddToCartBundleResult> AddUserOnlineCartItem(string userToken, Item item);
        Task<bool> DeleteGuestOnlineCartItem(string ItemID);
        Task SetCurrentLanguage(string newLanguage);
        Task SaveCartCountToLocalCache(string cartCountFirstLoad);
        /// <summary>
        /// Billing, shipping and payment each have a guest form and a _User form with the same
        /// parameters. Billing and payment return plain strings, while shipping returns a
        /// structured result.
        /// </summary>
        Task<string> BillingAddress(Address selectedAddress);
        Task<ShippingInformationRootObject> ShippingAddress(Address selectedAddress);
        Task<string> PaymentInformation(Address selectedAddress, string paymentMethod);
        Task <string> BillingAddress_User(Address selectedAddress);
        Task<ShippingInformationRootObject> ShippingAddress_User(Address selectedAddress);
        Task<string> PaymentInformation_User(Address selectedAddress, string paymentMethod);
        Task<PayTabPageResult> CreatePayTabPage(PayTabPageData payTabPageData);
        Task<VerifyPaymentResult> VerifyPayTabPayment(VerifyPaymentData verifyPaymentData);
        Task<OrderChangeStatusResult> ChangeOrderStatus(OrderChangeStatusData orderChangeStatusData, string order_id);
        Task<AddToCartBundleResult> SaveCartBundleItem(AddToCartBundle addToCartBundle);
        /// <summary>
        /// This stores any object under a name with an absolute expiry. GetFromCache reads it back
        /// by key as object, so callers must cast it to the stored type.
        /// </summary>
        Task SetIntoCache(string CacheName, object Value, DateTimeOffset Expiration);
        Task<OrderHistoryResult> LoadUserOrderHistory();
        Task<OrderHistoryResult> LoadUserOrderCurrent();
        /// <summary>
        /// The entity ID is a nullable int here and in LoadUserReOrder, so callers may pass null.
        /// </summary>
        Task<OrderTrackResult> LoadUserOrderTrack(int? itemEntityId);
        Task LoadCartCountFromLocalCache();
        Task<List<ShippingMethodResult>> GetShippingMethods_User();
        Task<List<ShippingMethodResult>> GetShippingMethods_Guest();
        Task<string> GetUserQouteID(string UserToken);
        Task<string> LoadUserReOrder(int? itemEntityId);
        Task<CountryCodeResult> GetCountryCode(string id);
        Task<List<Item>> GetFeaturedItems();
        Task<List<Item>> GetOffersItems();
        Task<List<Item>> GetNewItems();
        /// <summary>
        /// Both category lookups take a list of integer IDs and return the same
        /// CategoryListResponse type.
        /// </summary>
        Task<CategoryListResponse> GetChildCategoriesByParentId(List<int> parentIds);
        Task<object> GetFromCache(string key);
        Task<CategoryListResponse> GetParentChildCategoryList_Async(List<int> catIds);
        Task SetAppProperty(string key, string value);
        Task<PaymentRedirectKNetResponse> PaymentRedirectKNet();
        Task<MakePaymentNetResponse> MakePaymentKNet();
        Task<OrderStatusResponse> GetOrderStatus(string orderId);
        Task<List<Item>> GetBestSellerItems();
        Task<PaymentRedirectKNetResponse> PaymentRedirectUPayment();
    }
}
