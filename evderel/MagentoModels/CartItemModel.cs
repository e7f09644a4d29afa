/*
 * CartItemRootObject nests one sku, whole-unit quantity and quote id line under cartItem, while
 * UserPaymentURLResult holds a lone url string.
 */
namespace evderel.MagentoModels
{
    public class CartItem
    {
        public string sku { get; set; }
        public int qty { get; set; }
        public string quote_id { get; set; }
    }

    public class CartItemRootObject
    {
        public CartItem cartItem { get; set; }
    }
    public class UserPaymentURLResult
    {
        public string url { get; set; }
    }
}
