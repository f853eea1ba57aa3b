/*
 * A plain key and value pair of strings, with no checks on either.
 */
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class DevicesSettings
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
