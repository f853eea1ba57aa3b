using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// One line of a Document; comment lines set IsComment and carry only text.
    /// </summary>
    public class DocumentLines
    {
        /// <summary>
        /// Chave do Documento do DocumentsLines
        /// </summary>
        public Guid ID { get; set; }
        /// <summary>
        /// Esta linha é um comentário
        /// </summary>
        public bool IsComment { get; set; }
        /// <summary>
        /// Código do Artigo
        /// </summary>
        public string Product { get; set; }
        /// <summary>
        /// Código do Magazém
        /// </summary>
        public string Warehouse { get; set; }
        /// <summary>
        /// Código de Cor
        /// </summary>
        public string Color { get; set; }
        /// <summary>
        /// Código de Tamanho
        /// </summary>
        public string Size { get; set; }
        /// <summary>
        /// BarCode
        /// </summary>
        public string BarCode { get; set; }
        /// <summary>
        /// Descrição
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Quantidade
        /// </summary>
        public decimal Quantity { get; set; }
        /// <summary>
        /// Preço por Unidade
        /// </summary>
        public decimal? Price { get; set; }
        /// <summary>
        /// Taxa de Iva
        /// </summary>
        public VAT Tax { get; set; }
        /// <summary>
        /// Desconto 1
        /// </summary>
        public decimal? Discount1 { get; set; }
        /// <summary>
        /// Desconto 2
        /// </summary>
        public decimal? Discount2 { get; set; }
        /// <summary>
        /// Desconto 3
        /// </summary>
        public decimal? Discount3 { get; set; }
        /// <summary>
        /// Campo extra livre
        /// </summary>
        public string ExtraField1 { get; set; }
        /// <summary>
        /// Linhas com esta informação não devem ser alteradas
        /// </summary>
        public SourceLine SourceLine { get; set; }
        /// <summary>
        /// Posição do Documento
        /// </summary>
        public int SEQ { get; set; }
        /// <summary>
        /// Posição do Derivado
        /// </summary>
        public int SEQM { get; set; }
        /// <summary>
        /// Quantidade*Preço
        /// </summary>
        public decimal Value { get; set; }

        /// <summary>
        /// Quantidade que dá origem ao derivado
        /// </summary>
        public decimal DerivativeQuantity { get; set; }
    }
}
