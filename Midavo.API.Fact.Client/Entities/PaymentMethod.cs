using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// One payment method of a document and the amount paid with it.
    /// </summary>
    public class PaymentMethod
    {
        /// <summary>
        /// Código do Método de Pagamento
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Descrição do Método de Pagamento
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Valor pago por este método de pagamento
        /// </summary>
        public decimal? Value { get; set; }
    }
}
