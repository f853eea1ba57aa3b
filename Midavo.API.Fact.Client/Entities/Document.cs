using System;
using System.Collections.Generic;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// Sales, purchase, transfer and production documents share this record, told apart by Type.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Chave do Documento do DocumentsV2
        /// </summary>
        public Guid ID { get; set; }
        /// <summary>
        /// Tipo de Documento
        /// </summary>
        public DocumentTypeEnum Type { get; set; }
        /// <summary>
        /// The numbers are the codes used by the service; changing one sends a different type.
        /// </summary>
        public enum DocumentTypeEnum
        {
            //Para ser usado em transferencias de magazem
            WarehouseTransfer = 48,
            //Para colocaçao da ordem de fabrico no material request
            ManufacturingOrder = 50,
            //Pàra colocar a referencia do documento da ordem de fabrico
            ManufacturingDocument = 51,
            /// <summary>
            /// Entry, outbound and internal documents follow, including the internal entry
            /// document.
            /// </summary>
            Entry = 65,
            SupplierOrder = 70,
            Invoice = 97,
            InvoiceReceipt = 98,
            SimplifiedInvoice = 108,
            PurchaseOrders = 105,
            WorkSheet = 109,
            OutputInternalDocument = 101,
            EntryInternalDocument = 67,
            SaleOrder = 69,
            DeliveryNote = 71,
        }
        /// <summary>
        /// Data do Documento
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Série do Documento
        /// </summary>
        public string Serie { get; set; }
        /// <summary>
        /// Número do Documento
        /// </summary>
        public int Number { get; set; }
        /// <summary>
        /// Estado do Documento
        /// </summary>
        public DocumentStateEnum Status { get; set; }
        /// <summary>
        /// Billed is set by the service, for example when the status is updated to 2.
        /// </summary>
        public enum DocumentStateEnum
        {
            Normal = 0,
            Canceled = 1,
            Billed = 2
        }
        /// <summary>
        /// Bar Code associado ao documento
        /// </summary>
        public string BarCode { get; set; }
        /// <summary>
        /// Série do Documento + Número do Documento
        /// </summary>
        public string Mask { get; set; }
        /// <summary>
        /// Hash
        /// </summary>
        public string Hash { get; set; }
        /// <summary>
        /// Cliente
        /// </summary>
        public Subject Customer { get; set; }
        /// <summary>
        /// Moeda
        /// </summary>
        public string Currency { get; set; }
        /// <summary>
        /// Observações
        /// </summary>
        public string Observations { get; set; }
        /// <summary>
        /// Linhas do Documento
        /// </summary>
        public IEnumerable<DocumentLines> Lines { get; set; }
        /// <summary>
        /// Motivo de Isenção
        /// </summary>
        public string TaxExemption { get; set; }
        /// <summary>
        /// Condições Pagamento
        /// </summary>
        public string PaymentCondition { get; set; }
        /// <summary>
        /// Número do Documento para guias de transporte em cadeia, Ordens de Fabrico
        /// </summary>
        public long? InternalNumber { get; set; }
        /// <summary>
        /// Identifica se os preços das linhas do documento têm a iva incluído
        /// </summary>
        public bool IsVATIncluded { get; set; } = true;
        /// <summary>
        /// Código do Transportador usado na Guia de Transporte ou Substiuto
        /// </summary>
        public string ShippingMode { get; set; }
        /// <summary>
        /// Data em que é dada entrada efectiva do documento
        /// </summary>
        public DateTime? EntryDate { get; set; }
        /// <summary>
        /// Data em que é dada chegada efectiva do documento
        /// </summary>
        public DateTime? ArrivalDate { get; set; }
        /// <summary>
        /// Vendedor
        /// </summary>
        public string Seller { get; set; }
        /// <summary>
        /// Métodos de Pagamento
        /// </summary>
        public IEnumerable<PaymentMethod> PaymentMethods { get; set; }
        /// <summary>
        /// Magazém destino para documentos de transferencia de magazém
        /// </summary>
        public string DestinationWarehouse { get; set; }
        /// <summary>
        /// Totals appear to be filled by the service and are not computed here.
        /// </summary>
        public int Total_Lines { get; set; }
        public decimal Total_Before_Taxes { get; set; }
        public decimal Taxes { get; set; }
        /// <summary>
        /// One entry for each tax rate used in the lines.
        /// </summary>
        public List<DocumentVAT> TaxesList { get; set; }
        public decimal Discount { get; set; }
        /// <summary>
        /// Total is stored, not derived from the other totals.
        /// </summary>
        public decimal Total { get; set; }
        /// <summary>
        /// Este campo vem quando é feita a conversão Artigo + Lote -> Equivalência de documento ou se provoca da api um update ao estado = 2
        /// </summary>
        public int CertificationNumber { get; set; }
        
        /// <summary>
        /// Customer may be null, leaving the output as the mask followed by " - ".
        /// </summary>
        public override string ToString()
        {
            return Mask + " - " + Customer?.ToString();
        }
    }
}
