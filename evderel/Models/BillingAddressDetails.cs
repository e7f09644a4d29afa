/*
 * Describes a postal address with contact details, and wraps it with a flag for whether it also
 * serves as the shipping address. BillingAddress2 is also reused as the shipping address in
 * AddressInformation2.
 */
using System.Collections.Generic;

namespace evderel.Models
{

	// BillingAddress2
	public class BillingAddress2
	{
		public string region { get; set; }
		public int region_id { get; set; }
		public string region_code { get; set; }
		public string country_id { get; set; }
		/// <summary>
		/// Each entry is one street line, so an address can span several lines.
		/// </summary>
		public List<string> street { get; set; }
		public string postcode { get; set; }
		public string city { get; set; }
		public string firstname { get; set; }
		public string lastname { get; set; }
		public int customer_id { get; set; }
		public string email { get; set; }
		public string telephone { get; set; }
		/// <summary>
		/// Held as an int rather than a bool.
		/// </summary>
		public int same_as_billing { get; set; }
	}

	// BillingInformationRootObject
	public class BillingInformationRootObject
	{
		public BillingAddress2 address { get; set; }
		/// <summary>
		/// Tells whether the same address should also be used for shipping.
		/// </summary>
		public bool useForShipping { get; set; }
	}


}
