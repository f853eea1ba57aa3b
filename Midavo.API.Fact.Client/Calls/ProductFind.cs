using System;

namespace Midavo.API.Fact.Client.Calls
{
    /// <summary>
    /// Product search filter; empty fields do not filter.
    /// </summary>
    public class ProductFind
    {
        /// <summary>
        /// Only products changed from this date on.
        /// </summary>
        public DateTime? ChangedFrom { get; set; }
        public Guid? ID { get; set; }
        public string Code { get; set; }
        public string BarCode { get; set; }
        /// <summary>
        /// Words to look for in the code or name.
        /// </summary>
        public string Terms { get; set; }
        public bool OnlyActive { get; set; }
        public bool OnlyWithDocuments { get; set; }
    }
}
