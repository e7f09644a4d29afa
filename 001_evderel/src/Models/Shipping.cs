namespace evderel.Models
{
    /// <summary>
    /// Groups the destination address, the chosen method code and its cost total.
    /// </summary>
    public class Shipping
    {
        public Address10 address { get; set; }
        public string method { get; set; }
        public Total total { get; set; }
    }
}
