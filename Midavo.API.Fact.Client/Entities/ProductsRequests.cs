using System;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// A request for a product made from a device.
    /// </summary>
    public class ProductsRequests
    {
        /// <summary>
        /// Pages compare Status with the member names, so keep them.
        /// </summary>
        public enum RequestStatusEnum
        {
            Pending = 0,
            Finished = 1,
            Canceled = 2,
        }
        public Guid ID { get; set; }
        public string ProductDescription { get; set; }
        public string ProductFullCode { get; set; }
        public string ProductBarcode { get; set; }
        public decimal RequestQtd { get; set; }
        /// <summary>
        /// Data do Pedido
        /// </summary>
        public DateTime Requested { get; set; }
        public RequestStatusEnum Status { get; set; }
    }
}
