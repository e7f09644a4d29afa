namespace evderel.Constants
{
    /// <summary>
    /// Magento ids of the parent categories that hold the home page content.
    /// </summary>
    public enum CategoryListEnum
    {
        ShopByBrand = 329,
        HomeImageSlider = 330,
        AppVersion = 331,
        HomeBannerList = 370
    }

    public enum CategoryListType
    {
        Search,
        NewProducts,
        Trends,
        BestSeller
    }

    public enum OperationType
    {
        Add,
        Remove
    }

    public enum PaymentType
    {
        KNet,
        Visa,
        MasterCard,
        UPayment
    }

    /// <summary>
    /// Positions of the home tabs in their left-to-right order.
    /// </summary>
    public enum MainTab
    {
        Home,
        Shop,
        Offers,
        Login,
        Other
    }

    public enum Currency
    {
        Dollar,
        Riyal
    }

    public static class FontAwesomeIcons
    {
        public const string Warning = "\uf071";
    }
}
