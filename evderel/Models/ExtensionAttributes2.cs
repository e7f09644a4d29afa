/*
 * Holds one flag, is_subscribed, as a plain settable property.
 */
namespace evderel.Models
{
    public class ExtensionAttributes2
    {
        public bool is_subscribed { get; set; }
    }
}
