using System;

namespace Midavo.API.Fact.Client.Entities
{
    /// <summary>
    /// The line a document line was made from.
    /// </summary>
    public class SourceLine
    {
        public Guid ID { get; set; }
    }
}
