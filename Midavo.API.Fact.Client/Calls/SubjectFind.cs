namespace Midavo.API.Fact.Client.Calls
{
    /// <summary>
    /// Subject search filter; empty fields do not filter.
    /// </summary>
    public class SubjectFind
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string VAT { get; set; }
    }
}
