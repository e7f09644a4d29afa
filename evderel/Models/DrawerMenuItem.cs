using System;

namespace evderel.Models
{
    /// <summary>
    /// A side-drawer or Other-tab menu entry; TargetType names the view model it opens.
    /// </summary>
    public class DrawerMenuItem
    {
        public int Id { get; set; }
        public string MainTitle { get; set; }
        public string Title { get; set; }
        public string Icon { get; set; }
        public Type TargetType { get; set; }
    }
}
