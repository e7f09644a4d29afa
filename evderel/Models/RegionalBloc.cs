/*
 * Describes a regional bloc by acronym and name, with lists of alternative acronyms and names.
 */
using System.Collections.Generic;

namespace evderel.Models
{

	// RegionalBloc
	public class RegionalBloc
	{
		public string acronym { get; set; }
		public string name { get; set; }
		public List<object> otherAcronyms { get; set; }
		public List<string> otherNames { get; set; }
	}


}
