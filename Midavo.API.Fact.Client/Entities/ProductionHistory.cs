/*
 * Records one reading on a picking line by a user and a device, with start and finish times and
 * the old and read quantities.
 */
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class ProductionHistory
    {
        public Guid ID { get; set; }
        public Guid picking { get; set; }
        public Guid line { get; set; }
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string Device { get; set; }
        public DateTime ReadOn { get; set; }
        public DateTime? FinishedOn { get; set; }
        public decimal QuantityOld { get; set; }
        public decimal? QuantityRead { get; set; }
        public TimeSpan? TimeTaken{
            get {
                // Null until FinishedOn is set; otherwise FinishedOn minus ReadOn, so a read at
                // 10:00 that finishes at 10:15 gives 15 minutes.
                if (FinishedOn.HasValue)
                    return FinishedOn.Value.Subtract(ReadOn);
                return null;
            }
        }
    }
}
