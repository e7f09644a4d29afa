/*
 * Holds an order's status history as a list of StatusHistory2 entries.
 */
using System.Collections.Generic;
using evderel.Models;

namespace evderel.Models
{
    public class OrderStatusResponse
    {
        public List<StatusHistory2> status_histories { get; set; }
    }
}
