/*
 * Names one totals segment by code and title, with a double value and area.
 */
namespace evderel.Models {
    public class TotalSegment
    {
        public string code { get; set; }
        public string title { get; set; }
        public double value { get; set; }
        public ExtensionAttributes extension_attributes { get; set; }
        public string area { get; set; }
    }
}
