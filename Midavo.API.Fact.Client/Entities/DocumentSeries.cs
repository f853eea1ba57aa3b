using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// A document series for one type and year; Default marks the one to use.
    /// </summary>
    public class DocumentSeries
    {
        /// <summary>
        /// Tipo de Documento
        /// </summary>
        public Document.DocumentTypeEnum Type { get; set; }
        /// <summary>
        /// Ano
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// Série
        /// </summary>
        public string Serie { get; set; }
        /// <summary>
        /// Descrição da Série
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Descrição do Tipo de Documento
        /// </summary>
        public string DocumentDescription { get; set; }
        /// <summary>
        /// Se é a série por omissão
        /// </summary>
        public bool Default { get; set; }
    }
}
