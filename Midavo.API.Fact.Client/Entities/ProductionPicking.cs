/*
 * Groups the data of one production picking: the picking state, its document and subject, the line
 * with its product, the detail rows, an output document and the ComponentOutputDocument settings.
 * No reference here is created by default.
 */
using System.Collections.Generic;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class ProductionPicking
    {
        public Picking Picking { get; set; }
        public Document Document { get; set; }
        public Subject Subject { get; set; }
        public LineData Line { get; set; }
        public IList<ProductionPickingDetail> Details { get; set; }
        public Document OutputDocument { get; set; }
        /// <summary>
        /// Informações disponibilizadas para poderem ser trabalhadas automaticamente depois de finalizar
        /// </summary>
        public ComponentOutputDocument ComponentOutputDocument { get; set; }
    }
}
