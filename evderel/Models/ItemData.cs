/*
 * Acts as a general row record shared by several pages. It holds an id, name, icon, description,
 * arrow, quantity and code. It also carries shipping method and carrier codes, available regions
 * and a sub-page value.
 */
using System.Drawing;
using Xamarin.Forms;

namespace evderel.Models
{
    public class ItemData
    {
        /// <summary>
        /// Typed by the TabMoreList enumeration.
        /// </summary>
        public Melvaren.Enumerations.TabMoreList SubPage { get; set; }
        private string _orderDateFrom;
        /// <summary>
        /// Kept as a string, and never parsed as a date in this class.
        /// </summary>
        public string OrderDateFrom { get => _orderDateFrom; set => _orderDateFrom = value; }

        public string Arrow { get; set; }
        private string _id;
        public string Id { get => _id; set => _id = value; }
        private string _name;
        public string Name { get => _name; set => _name = value; }
        private string _icon;
        public double dName;

        public string Icon { get => _icon; set => _icon = value; }

        /// <summary>
        /// Uses the same name as the field in AddressInformation2, so a chosen row's codes can be
        /// copied across.
        /// </summary>
        public string shipping_method_code { get; set; }

        public string shipping_carrier_code { get; set; }

        public string Code { get; set; }
        public int Quantity { get; set; }

        /// <summary>
        /// Holds the regions that can be chosen for this entry.
        /// </summary>
        public System.Collections.Generic.List<AvailableRegion> AvailableRegions { get; set; }

        private string _descroption;
        public string Descroption { get => _descroption; set => _descroption = value; }
        private string _more;
        public string More { get => _more; set => _more = value; }
    }

}
