/*
 * Nests a shipping address with the chosen shipping method and carrier codes under
 * addressInformation.
 */
namespace evderel.Models
{
    // AddressInformation2
    public class AddressInformation2
    {
        /// <summary>
        /// Reuses BillingAddress2, so billing and shipping share one address shape.
        /// </summary>
        public BillingAddress2 shipping_address { get; set; }
        public string shipping_method_code { get; set; }
        public string shipping_carrier_code { get; set; }
    }

    // ShippingAddressRootObject2
    public class ShippingAddressRootObject2
    {
        public AddressInformation2 addressInformation { get; set; }
    }
}
