/*
 * Input for saving a packed quantity on a line by bar code within a session. CloseLine stays false
 * unless it is set.
 */
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class ProductionPackingSave
    {
        public Guid SessionID { get; set; }
        public string DocumentSerie { get; set; }
        public Guid Line { get; set; }
        public string BarCode { get; set; }
        public decimal Quantity { get; set; }
        public bool CloseLine { get; set; } = false;

        
    }
}
