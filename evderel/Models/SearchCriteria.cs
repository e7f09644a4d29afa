/*
 * Holds the paging values page_size and current_page, plus untyped filter_groups entries.
 */
using System.Collections.Generic;

namespace evderel.Models
{
    public class SearchCriteria
    {
        public List<object> filter_groups { get; set; }
        public int page_size { get; set; }
        public int current_page { get; set; }
    }
}
