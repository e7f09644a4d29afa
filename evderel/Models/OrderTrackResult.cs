/*
 * OrderTrackResult holds a list of Shipment items with a total_count and a search_criteria, in
 * which each filter group lists field, value and condition_type filters.
 */
using System.Collections.Generic;
using evderel.Models;

namespace evderel.Models
{
    public class Filter
    {
        public string field { get; set; }
        public string value { get; set; }
        public string condition_type { get; set; }
    }

    public class FilterGroup
    {
        public List<Filter> filters { get; set; }
    }

    public class SearchCriteria2
    {
        public List<FilterGroup> filter_groups { get; set; }
    }

    public class OrderTrackResult
    {
        public List<Shipment> items { get; set; }
        public SearchCriteria2 search_criteria { get; set; }
        /// <summary>
        /// Not derived from items.Count, so read it as its own figure.
        /// </summary>
        public int total_count { get; set; }
    }
}
