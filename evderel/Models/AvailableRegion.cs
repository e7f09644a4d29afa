/*
 * Holds one region as an id, a short code and a display name.
 */
namespace evderel.Models
{
	// AvailableRegion
	public class AvailableRegion
	{
		public string id { get; set; }
		public string code { get; set; }
		public string name { get; set; }
	}


}
