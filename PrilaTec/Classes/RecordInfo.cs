/*
 * A plain holder that pairs an int ID and a Guid Entity with a display name.
 */
using System;

namespace PrilaTec.Classes
{
    public class RecordInfo
    {

        public int ID { get; set; }

        public Guid Entity { get; set; }

        public string Name { get; set; }



    }
}
