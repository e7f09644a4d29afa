/*
 * Three string keys, each equal to its own constant's name.
 */
namespace evderel.Constants
{
    public static class CacheNameConstants
    {
        public const string AllItems_CartList = "AllItems_CartList";
        public const string AllItems_WishList = "AllItems_WishList";
        public const string GuestQuoteID = "GuestQuoteID";
    }
}
