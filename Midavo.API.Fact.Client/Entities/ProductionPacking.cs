/*
 * One packing line of a production document: the item's code, warehouse, color and size, the
 * documents and subject it came from, the missing, requested and other-packing quantities, its
 * picking status and its attached images. Images stays null unless it is filled, because no
 * initializer creates the list.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class ProductionPacking
    {
        public Guid ID { get; set; }
        public string BarCode { get; set; }
        public Document Document { get; set; }
        public Document DocumentOrigin { get; set; }
        public Subject Subject { get; set; }
        public Guid Line { get; set; }
        public string Code { get; set; }
        public string Warehouse { get; set; }
        public string Color { get; set; }
        public string Size { get; set; }
        public string Description { get; set; }
        //Em falta
        public decimal MissingQtd { get; set; }
        //Pedido
        public decimal RequestedQtd { get; set; }
        //Outros Packing
        public decimal OtherPackings { get; set; }
        public ProductionPackingPicking Picking { get; set; }
        public List<ProductionPackingImages> Images { get; set; }
    }
}
