/*
 * One image attached to a packing line: its ID, file reference, file name and note.
 */
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class ProductionPackingImages
    {
        public Guid ID { get; set; }
        public string File { get; set; }
        public string FileName { get; set; }
        public string Obs { get; set; }
    }
}
