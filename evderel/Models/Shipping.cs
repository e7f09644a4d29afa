/*
 * Bundles an address, a method string and a Totals object.
 */
namespace evderel.Models
{
    public class Shipping
    {
        public Address address { get; set; }
        public string method { get; set; }
        public Totals total { get; set; }
    }
}
