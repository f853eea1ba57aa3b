namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// A user of the service.
    /// </summary>
    public class User
    {
        public string Login { get; set; }
        public string Name { get; set; }
    }
}
