/*
 * A product class with a code, a description and a nested SClass value.
 */
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class ProductsClass
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public ProductsSClass SClass { get; set; }
    }
}
