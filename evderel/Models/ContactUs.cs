/*
 * Models a contact-form submission and the message returned for it.
 */
using Newtonsoft.Json;

namespace evderel.Models
{
	// Request
	public class ContactUsRequest
	{
		/// <summary>
		/// JsonProperty gives the bracketed key used when serializing, since a C# identifier cannot
		/// contain brackets.
		/// </summary>
		[JsonProperty("contactForm[name]")]
		public string contactForm_name { get; set; }

		[JsonProperty("contactForm[email]")]
		public string contactForm_email { get; set; }
		
		[JsonProperty("contactForm[telephone]")]
		public string contactForm_telephone { get; set; }
		
		[JsonProperty("contactForm[comment]")]
		public string contactForm_comment { get; set; }
	}

	// ContactUs
	public class ContactUsRespons
	{
		public string message { get; set; }
	}


}
