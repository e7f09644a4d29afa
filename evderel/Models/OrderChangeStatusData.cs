/*
 * Wraps a single StatusHistory2 entry under statusHistory.
 */
namespace evderel.Models
{
    public class OrderChangeStatusData
    {
        public StatusHistory2 statusHistory { get; set; }
    }
}
