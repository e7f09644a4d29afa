/*
 * Wraps a list of ItemChild categories under the categories property.
 */
using System.Collections.Generic;
using evderel.Models;

namespace evderel.Models
{
    public class RootObjectCategoryList
    {
        public List<ItemChild> categories { get; set; }
    }
}
