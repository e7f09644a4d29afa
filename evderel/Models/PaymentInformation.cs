/*
 * Models a payment request that pairs an email with a PaymentMethod. That method carries a method
 * name, an optional purchase order number, extra data and agreement ids.
 */
using System.Collections.Generic;

namespace evderel.Models
{

	// ExtensionAttributes3
	public class ExtensionAttributes3
	{
		/// <summary>
		/// Agreement ids are kept as strings.
		/// </summary>
		public List<string> agreement_ids { get; set; }
	}

	// PaymentMethod
	public class PaymentMethod
	{
		public string po_number { get; set; }
		public string method { get; set; }
		public List<string> additional_data { get; set; }
		public ExtensionAttributes3 extension_attributes { get; set; }
	}

	// PaymentInformationRootObject
	public class PaymentInformationRootObject
	{
		public string email { get; set; }
		public PaymentMethod paymentMethod { get; set; }
	}


}
