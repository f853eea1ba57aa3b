/*
 * One detail row of a picking: the line and product, the requested quantity, nullable picked and
 * lacking quantities, a location, and the Manual and Substituted flags.
 */
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class ProductionPickingDetail
    {
        public Guid ID { get; set; }
        public DocumentLines Line { get; set; }
        public Product Product { get; set; }
        public decimal Request { get; set; }
        public decimal? Picking { get; set; }
        public decimal? Lacking { get; set; }
        public string Location { get; set; }
        public bool Manual { get; set; }

        public bool Substituted { get; set; }
    }
}
