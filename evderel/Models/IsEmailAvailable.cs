/*
 * Pairs a customer email with a website id, and is visible only within this assembly.
 */
namespace evderel.Models
{
    class IsEmailAvailable
    {
        public string customerEmail { get; set; }
        public int websiteId { get; set; }

    }
}
