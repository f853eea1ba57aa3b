/*
 * Reads, deletes and saves material request rows in the local SQLite database, through a shared
 * database instance obtained when the object is built.
 */
using PrilaTec.Classes.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrilaTec.Classes.DAL
{
    public class MaterialRequest : IDisposable
    {
        protected Database _Database;

        public MaterialRequest()
        {
            // The constructor blocks until the shared database task has completed.
            _Database = Classes.Database.Instance.GetAwaiter().GetResult();
        }

        public Task<List<Entities.MaterialRequest>> GetData()
        {
            // Sync = 0 selects only the requests not yet synchronised.
            return _Database.Connection.QueryAsync<Entities.MaterialRequest>("SELECT * FROM MaterialRequest WHERE Sync = 0");
        }

        public Task Remove(Guid ID)
        {
            // Deletes by the InternalID Guid, not by the integer ID that Save checks.
            return _Database.Connection.ExecuteAsync("DELETE FROM MaterialRequest WHERE InternalID = ?", ID);
        }

        public Task Save(Entities.MaterialRequest Item)
        {
            // A nonzero ID marks a row already stored, so it is updated; otherwise the item is
            // inserted.
            if (Item != null && Item.ID != 0)
                return _Database.Connection.UpdateAsync(Item);
            else
                return _Database.Connection.InsertAsync(Item);
        }

        public void Dispose()
        {

        }
    }
}
