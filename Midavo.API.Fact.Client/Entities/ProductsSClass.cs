/*
 * Product subclass entity carrying a code and description.
 */
namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// Product subclass.
    /// </summary>
    public class ProductsSClass
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
