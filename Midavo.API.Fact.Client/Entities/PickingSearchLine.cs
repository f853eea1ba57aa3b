/*
 * Search terms: a product code, a bar code, an Origin and a Document, plus the OnlyWithPicking
 * flag.
 */
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class PickingSearchLine
    {
        public string Product { get; set; }
        public string BarCode { get; set; }
        public bool OnlyWithPicking { get; set; }
        public Document Origin { get; set; }
        public Document Document { get; set; }
    }
}
