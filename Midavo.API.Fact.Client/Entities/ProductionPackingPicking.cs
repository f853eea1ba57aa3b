/*
 * Carries only the picking status shown on a ProductionPacking.
 */
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class ProductionPackingPicking
    {
        public PickingStatusEnum Status { get; set; }
    }
}
