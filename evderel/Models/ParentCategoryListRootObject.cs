/*
 * CategoryListResponse carries ItemChild categories with their total_count, plus an ItemId and
 * ParentCategoryName set on their own. CustomAttributeChild pairs an attribute_code with a string
 * value.
 */
using System.Collections.Generic;
using evderel.Models;

namespace evderel.Models
{
    public class CustomAttributeChild
    {
        public string attribute_code { get; set; }
        public string value { get; set; }
    }

    public class CategoryListResponse
    {
        public List<ItemChild> items { get; set; }
        public int total_count { get; set; }
        public int ItemId { get; set; }
        public string ParentCategoryName { get; set; }
    }
}
