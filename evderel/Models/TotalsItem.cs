/*
 * Describes one totals line with its unit and row prices and its tax and discount amounts and
 * percents. Most amounts have a base_ twin, and the line also carries a name and an options
 * string.
 */
namespace evderel.Models {
	public class TotalsItem {
		public int item_id { get; set; }
		public double price { get; set; }
		public double base_price { get; set; }
		/// <summary>
		/// An int, so it cannot hold fractional quantities. row_total is stored directly and is not
		/// computed as price times qty.
		/// </summary>
		public int qty { get; set; }
		public double row_total { get; set; }
		public double base_row_total { get; set; }
		public double row_total_with_discount { get; set; }
		public double tax_amount { get; set; }
		public double base_tax_amount { get; set; }
		public double tax_percent { get; set; }
		public double discount_amount { get; set; }
		public double base_discount_amount { get; set; }
		public double discount_percent { get; set; }
		public double price_incl_tax { get; set; }
		public double base_price_incl_tax { get; set; }
		public double row_total_incl_tax { get; set; }
		public double base_row_total_incl_tax { get; set; }
		public string options { get; set; }
		/// <summary>
		/// This field and weee_tax_applied are typed object, so readers must check their runtime
		/// type.
		/// </summary>
		public object weee_tax_applied_amount { get; set; }
		public object weee_tax_applied { get; set; }
		public string name { get; set; }
	}
}
