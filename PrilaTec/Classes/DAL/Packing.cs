/*
 * Local storage for packing reads and their photos. It queries the reads for a date or still
 * unsynced, removes a read together with its images in one transaction, and inserts, updates and
 * deletes rows for reads and images. Image rows hold a file path, and removing an image row also
 * deletes that file from disk.
 */
using PrilaTec.Classes.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PrilaTec.Classes.DAL
{
    public class Packing : IDisposable
    {
        protected Database _Database;

        public Packing()
        {
            _Database = Classes.Database.Instance.GetAwaiter().GetResult();
        }


        public Task<List<Entities.Packing>> GetPacking(DateTime Date)
        {
            // Returns the reads from exactly the given date plus every unsynced read of any date;
            // ordering by Sync puts unsynced rows (false) first, then sorts by barcode.
            return _Database.Connection.Table<Entities.Packing>().Where(t => t.ReadDate.Equals(Date) || t.Sync == false).OrderBy(t => t.Sync).ThenBy(t => t.BarCode).ToListAsync();
        }

        public Task<List<Entities.Packing>> GetPackingSynced(Guid SessionID)
        {
            // Returns only the synced rows of one session, in the order they were synced.
            return _Database.Connection.Table<Entities.Packing>().Where(t => t.Sync && t.SessionID.Equals(SessionID)).OrderBy(t => t.SyncOn).ThenBy(t => t.NewDocMask).ToListAsync();
        }

        public Task Remove(int ID)
        {
            // Both deletes run in one transaction, so a read and its images are removed together
            // or not at all.
            return _Database.Connection.RunInTransactionAsync(t=>
            {
                t.Execute("DELETE FROM Packing WHERE ID = ?", ID);
                t.Execute("DELETE FROM PackingImages WHERE Packing = ?", ID);
            });
        }

        public Task Save(Entities.Packing Item)
        {
            // ID 0 means the row has not been stored yet, so it is inserted; any other ID is
            // updated.
            if (Item?.ID == 0)
                return _Database.Connection.InsertAsync(Item);
            else
                return _Database.Connection.UpdateAsync(Item);
        }

        public Task<List<Entities.PackingImages>> GetImages(int Packing)
        {
            return _Database.Connection.Table<Entities.PackingImages>().Where(t => t.Packing.Equals(Packing)).ToListAsync();
        }

        public Task<List<Entities.PackingImages>> GetImages2Sync()
        {
            return _Database.Connection.Table<Entities.PackingImages>().Where(t => t.Sync == false).ToListAsync();
        }

        public Task SaveImg(Entities.PackingImages Item)
        {
            if (Item?.ID == 0)
                return _Database.Connection.InsertAsync(Item);
            else
                return _Database.Connection.UpdateAsync(Item);
        }

        public async Task RemoveImg(Entities.PackingImages Item)
        {
            if (Item == null)
                return;

            // Only stored images that are not yet synced are removed; synced images are kept.
            if (Item.ID > 0 && !Item.Sync)
            {
                var count = await _Database.Connection.DeleteAsync(Item);

                // The file is deleted only after a row was actually removed, and any file error is
                // swallowed so the database deletion still stands.
                if (count >= 1)
                {
                    try
                    {
                        File.Delete(Item.URL);
                    }
                    catch
                    {
                    }
                }
            }
        }

        public void Dispose()
        {

        }
    }
}
