/*
 * Lists the menu entries: home, pies, shopping cart, contact and logout.
 */
namespace evderel.Enumerations
{
    public enum MenuItemType
    {
        Home,
        Pies,
        ShoppingCart,
        Contact,
        Logout
    }
}
