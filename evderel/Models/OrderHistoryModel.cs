/*
 * OrderHistoryResult holds a page of OrderChangeStatusResult orders with a total_count and a
 * search_criteria made of filter groups. ShippingAssignment pairs one shipping with its order
 * items and is reached through ExtensionAttributes10.
 */
using System.Collections.Generic;
using evderel.Models;

namespace evderel.Models
{
    public class ShippingAssignment
    {
        public Shipping shipping { get; set; }
        public List<OrderItem> items { get; set; }
    }

    public class ExtensionAttributes10
    {
        public List<ShippingAssignment> shipping_assignments { get; set; }
    }

    /// <summary>
    /// Same shape as Filter in OrderTrackResult.cs, but kept as a separate type under its own name.
    /// </summary>
    public class Filter2
    {
        public string field { get; set; }
        public string value { get; set; }
        public string condition_type { get; set; }
    }

    public class FilterGroup2
    {
        public List<Filter2> filters { get; set; }
    }

    public class SearchCriteria3
    {
        public List<FilterGroup2> filter_groups { get; set; }
    }

    public class OrderHistoryResult
    {
        public List<OrderChangeStatusResult> items { get; set; }
        public SearchCriteria3 search_criteria { get; set; }
        /// <summary>
        /// Set apart from items, so it is not the length of that list and can exceed it when only
        /// one page is held.
        /// </summary>
        public int total_count { get; set; }
    }
}
