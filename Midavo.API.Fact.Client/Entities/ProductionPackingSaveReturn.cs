/*
 * Inherits all the save fields and adds NewLine, DocMask and an optional SyncID.
 */
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class ProductionPackingSaveReturn : ProductionPackingSave
    {
        public Guid NewLine { get; set; }
        public string DocMask { get; set; }
        public Guid? SyncID { get; set; }
    }
}
