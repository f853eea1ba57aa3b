/*
 * One search result line: its Id, bar code and quantity, an optional last picking time, and the
 * related Document, Origin and Product objects.
 */
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class PickingSearchLineReturn
    {
        public Guid Id { get; set; }
        public string BarCode { get; set; }
        public decimal Quantity { get; set; }
        public DateTime? LastPicking { get; set; }
        public Document Document { get; set; }
        public Document Origin { get; set; }
        public Product Product { get; set; }
    }
}
