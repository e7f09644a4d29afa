/*
 * ShoppingCart groups a user's items under a cart id, while UserShoppingCartItem ties one Item to
 * a UserId.
 */
using System.Collections.Generic;

namespace evderel.Models
{
    public class ShoppingCart
    {
        public int ShoppingCartId { get; set; }
        public string UserId { get; set; }
        public IEnumerable<Item> ShoppingCartItems { get; set; }
    }

    public class UserShoppingCartItem
    {
        public string UserId { get; set; }
        public Item ShoppingCartItem { get; set; }
    }
}
