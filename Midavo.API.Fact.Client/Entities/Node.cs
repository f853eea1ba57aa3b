/*
 * A node record whose Guid is kept as the string NodeID. ID parses that string on every read, so a
 * null or malformed NodeID makes ID throw.
 */
using System;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class Node
    {
        public Guid ID {
            get {
                return new Guid(NodeID);
            }
            set {
                NodeID = value.ToString();
            }
        }
        public string Company { get; set; }
        public string NodeID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }

        public override string ToString()
        {
            return Code + " - " + Description;
        }
    }
}
