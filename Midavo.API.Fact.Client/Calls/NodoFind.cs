namespace Midavo.API.Fact.Client.Calls
{
    /// <summary>
    /// Node search filter; it has no fields, so every node of the company is asked for.
    /// </summary>
    public class NodoFind
    {
    }
}
