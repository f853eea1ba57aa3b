using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// Settings for the component output document made after finishing.
    /// </summary>
    public class ComponentOutputDocument
    {
        /// <summary>
        /// Deixa de ser considerado
        /// </summary>
        public bool Disable { get; set; }
        //CreateForAll = true, a serie é usada apenas para os que não existe serie por ArmazemDestino/ArmazemOrigem
        public bool CreateForAllComponents { get; set; }
        public string Subject { get; set; }
        public string Serie { get; set; }
    }
}
