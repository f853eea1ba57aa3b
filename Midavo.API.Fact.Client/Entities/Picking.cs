using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// Volumes defaults to 1, so a new picking counts one volume.
    /// </summary>
    public class Picking
    {
        public Guid ID { get; set; }
        public PickingStatusEnum Status { get; set; }

        public decimal Requested { get; set; }
        public int Volumes { get; set; } = 1;

        /// <summary>
        /// Última estação que realizou uma ação no picking
        /// </summary>
        public string Device { get; set; }
    }
}
