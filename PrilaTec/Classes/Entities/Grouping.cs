/*
 * Holds an observable list of items together with a key, so that each group can be bound and shown
 * under its key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PrilaTec.Classes.Entities
{
    public class Grouping<G, T> : ObservableCollection<T>
    {
        public G Key { get; private set; }

        public Grouping(G Key)
        {
            this.Key = Key;
        }

        public Grouping(G Key, IEnumerable<T> Items) : base(Items)
        {
            this.Key = Key;
        }
    }
}
