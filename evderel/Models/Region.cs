/*
 * Holds an integer region_id plus region and region_code typed object.
 */
namespace evderel.Models {
   public class Region
    {
        public object region_code { get; set; }
        public object region { get; set; }
        public int region_id { get; set; }
    }
}
