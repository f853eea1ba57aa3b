using Newtonsoft.Json;
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// A company database on the service, one per year.
    /// </summary>
    public class Company
    {
        /// <summary>
        /// Código da Empresa
        /// </summary>
        public string Code { get; set; }
        public string Application { get; set; }
        /// <summary>
        /// Ano que corresponde a Base de Dados
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// Descrição da Empresa
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Se é a empresa por omissão
        /// </summary>
        public bool Default { get; set; }

        /// <summary>
        /// Número de Irs da Empresa
        /// </summary>
        [JsonProperty("nif")]
        public string VAT { get; set; }
        /// <summary>
        /// Código - Nome
        /// </summary>
        public string FullName {
            get {
                // Code is trimmed but Name is not, for example "A01 " and "Shop" give "A01 -
                // Shop".
                return Code?.Trim() + " - " + Name;
            }
        }

        public override string ToString()
        {
            // Unlike FullName, the code is not trimmed here.
            return Code + " - " + Name;
        }
    }
}
