using System;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// A customer or supplier.
    /// </summary>
    public class Subject
    {
        /// <summary>
        /// Goes in the path by name, as Customer or Supplier.
        /// </summary>
        public enum SubjectsTypeEnum
        {
            Customer = 0,
            Supplier = 1,
        }
        public Guid ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Número de Contribuinte
        /// </summary>
        public string VAT { get; set; }

        public override string ToString()
        {
            return Code + " - " + Name;
        }
    }
}
