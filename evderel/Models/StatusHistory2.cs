/*
 * Records one status history entry with its comment, status, string timestamp and ids.
 * isCustomerNotified and isVisibleOnFront are ints, not bools, so code tests them against numbers.
 */
namespace evderel.Models
{
    public class StatusHistory2
    {
        public string comment { get; set; }
        public string createdAt { get; set; }
        public int entityId { get; set; }
        public string entityName { get; set; }
        public int isCustomerNotified { get; set; }
        public int isVisibleOnFront { get; set; }
        public int parentId { get; set; }
        public string status { get; set; }
        public ExtensionAttributes extensionAttributes { get; set; }
    }
}
