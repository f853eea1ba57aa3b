/*
 * Pairs a document line with a Product object in one value.
 */
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class LineData
    {
        public DocumentLines Line { get; set; }
        public Product Product { get; set; }
    }
}
