namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// A tax rate.
    /// </summary>
    public class VAT
    {
        public string Code { get; set; }
        public decimal Tax { get; set; }
    }
}
