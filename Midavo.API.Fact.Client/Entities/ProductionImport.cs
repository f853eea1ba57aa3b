using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// Meaning of CancelLine depends on Source, as described below.
    /// </summary>
    public class ProductionImport
    {
        public string Device { get; set; }
        /// <summary>
        /// Origem da informação Documentos ou MaterialRequest
        /// </summary>
        public Guid Source { get; set; }
        /// <summary>
        /// Identificação da ODF (Documentos)
        /// </summary>
        public Guid Destination { get; set; }
        /// <summary>
        /// Se para eliminar (Source = Documentos) ou Picking(Source = MaterialRequest)
        /// </summary>
        public bool CancelLine { get; set; }
        /// <summary>
        /// Informações disponibilizadas para poderem ser trabalhadas automaticamente depois de finalizar
        /// </summary>
        public ComponentOutputDocument ComponentOutputDocument { get; set; }
    }
}
