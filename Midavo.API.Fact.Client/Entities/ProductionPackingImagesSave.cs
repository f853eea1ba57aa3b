using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// Image to be saved for a packing line; either a path in File or the bytes in Data.
    /// </summary>
    public class ProductionPackingImagesSave
    {
        /// <summary>
        /// Linha da ODF
        /// </summary>
        public Guid LineID { get; set; }
        /// <summary>
        /// Linha ODF para Embalamento
        /// </summary>
        public Guid PackingLineID { get; set; }
        /// <summary>
        /// BarCode lido
        /// </summary>
        public string BarCode { get; set; }
        /// <summary>
        /// Obs a associar a imagem
        /// </summary>
        public string Obs { get; set; }
        /// <summary>
        /// Caminho para a Imagem
        /// </summary>
        public string File { get; set; }
        /// <summary>
        /// Nome do ficheiro
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Imagem já carregada [Ver HttpServerUtility.MapPath(null)]
        /// </summary>
        public byte[] Data { get; set; }
    }
}
