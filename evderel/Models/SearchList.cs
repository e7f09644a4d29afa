/*
 * Gathers a product search's chosen filters. Brand, category, type, age, color and gender are each
 * held as lists of Item, alongside a price range, a CategoryListType, a page number and free text.
 */
using evderel.Constants;
using System;
using System.Collections.Generic;

namespace evderel.Models
{
   public class SearchList
    {
        public List<Item> Brand { get; set; }
        public List<Item> Category { get; set; }
        public List<Item> Type { get; set; }
        public List<Item> Age { get; set; }
        public List<Item> Color { get; set; }
        /// <summary>
        /// PriceFrom and PriceTo are strings, so they need parsing before any numeric comparison,
        /// and either can be null or empty.
        /// </summary>
        public string PriceFrom { get; set; }
        public string PriceTo { get; set; }
        public List<Item> Gender { get; set; }
        public CategoryListType CategoryList { get; set; }
        public int CurrentPage { get; set; }
        public string SearchText { get; set; }
    }
}
