/*
 * One tax entry of a document's TaxesList: a code, an integer Tax and three decimal amounts.
 */
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class DocumentVAT
    {
        public string Code { get; set; }
        public int Tax { get; set; }
        public decimal MerchandiseTaxValue { get; set; }
        public decimal TaxValue { get; set; }
        public decimal BeforeTaxValue { get; set; }
    }
}
