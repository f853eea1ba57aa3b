/*
 * Holds one bar code with its own ID and a uProduct Guid. Product.BarCodes carries a list of
 * these.
 */
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class BarCodes
    {
        public Guid ID { get; set; }
        public Guid uProduct { get; set; }
        public string BarCode { get; set; }
    }
}
