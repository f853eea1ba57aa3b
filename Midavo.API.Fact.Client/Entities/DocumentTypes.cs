/*
 * Pairs a document type code with its description. The nested enum is a separate type from
 * Document.DocumentTypeEnum, but the members they share keep the same numbers, so a cast between
 * the two keeps the meaning. Document's ManufacturingOrder, ManufacturingDocument,
 * EntryInternalDocument, SaleOrder and DeliveryNote have no named value here.
 */
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class DocumentTypes
    {
        public enum DocumentTypeEnum
        {
            //Para ser usado em transferencias de magazem
            WarehouseTransfer = 48,
            Entry = 65,
            SupplierOrder = 70,
            Invoice = 97,
            InvoiceReceipt = 98,
            SimplifiedInvoice = 108,
            PurchaseOrders = 105,
            WorkSheet = 109,
            OutputInternalDocument = 101,
        }
        public DocumentTypeEnum Type { get; set; }
        public string Description { get; set; }
    }
}
