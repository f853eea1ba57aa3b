using System;
using System.Web;
using static Midavo.API.Fact.Client.Entities.MaterialRequest;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// A request that moves stock out of one product and, optionally, into another.
    /// </summary>
    public class MaterialRequest
    {
        /// <summary>
        /// Series and subjects for the entry and output documents to be generated.
        /// </summary>
        public Settings GenerateSettings { get; set; }
        public class Settings
        {
            public string EntrySerie { get; set; }
            public string EntrySubject { get; set; }
            public string OutputSerie { get; set; }
            public string OutputSubject { get; set; }
        }

        /// <summary>
        /// Chave do registo que gerou a necessidade
        /// </summary>
        public Guid OriginID { get; set; }
        /// <summary>
        /// Chave do Artigo de Saída
        /// </summary>
        public Guid OutputProduct { get; set; }
        /// <summary>
        /// Chave do Artigo de Entrada
        /// </summary>
        public Guid? EntryProduct { get; set; }
        /// <summary>
        /// Quantidade de Saída
        /// </summary>
        public decimal OutputQuantity { get; set; }
        /// <summary>
        /// Quantidade de Entrada
        /// </summary>
        public decimal EntryQuantity { get; set; }
        /// <summary>
        /// Terminal que originou
        /// </summary>
        public string Terminal { get; set; }
        /// <summary>
        /// Não Desaconselhado, identifica a chave da MaterialRequest que originou a leitura
        /// </summary>
        public Guid? OutputDocumentLine { get; set; }
        /// <summary>
        /// Não Desaconselhado, identifica a chave da MaterialRequest que originou a leitura
        /// </summary>
        public Guid? EntryDocumentLine { get; set; }

    }
}
