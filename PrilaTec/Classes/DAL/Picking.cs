/*
 * Reads and writes picking headers and their detail lines in the shared SQLite database. Public
 * queries go through the async connection, while Save, Remove and Reload each open one transaction
 * and run the synchronous _Save and _Remove helpers on the connection it supplies, so header and
 * detail changes commit or roll back together. On reads, details are tied to headers by a local
 * integer (IDPicking to Picking.ID); on writes, rows are matched by server Guids (PickingID,
 * DetailID). RefreshPickingStatus recomputes each header's Status from _PickingStatus rows.
 */
using PrilaTec.Classes.Entities;
using Prism.Navigation;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Midavo.Extensions;
namespace PrilaTec.Classes.DAL
{
    public class Picking : IDisposable
    {
        /// <summary>
        /// Set once in the constructor and shared by every query and transaction on this instance.
        /// </summary>
        protected Database _Database;

        public Picking()
        {
            // GetAwaiter().GetResult() waits synchronously for the shared Database instance, and
            // any exception from creating it is thrown here unwrapped rather than as an
            // AggregateException.
            _Database = Classes.Database.Instance.GetAwaiter().GetResult();
        }

        public Task<List<Entities.Picking>> GetPicking()
        {
            return _Database.Connection.Table<Entities.Picking>().ToListAsync();
        }

        public Task<List<Entities.PickingDetail>> GetDetails()
        {
            // The overload turns an empty filter into 1=1, so this returns every detail row.
            return GetDetails("");
        }

        /// <summary>
        /// An empty filter becomes 1=1 so the WHERE clause stays valid; Filter is inserted as SQL
        /// text, while values travel as parameters.
        /// </summary>
        public Task<List<Entities.PickingDetail>> GetDetails(string Filter, params object[] args)
        {
            if (string.IsNullOrEmpty(Filter))
                Filter = "1=1";

            // The args bind to the ? placeholders in Filter in order, and filters may refer to the
            // table through the PD alias.
            return _Database.Connection.QueryAsync<Entities.PickingDetail>($"SELECT * FROM PickingDetails PD WHERE {Filter}", args);
        }

        public async Task<List<Entities.Picking>> GetPickingWithDetails()
        {
            var Picking = await GetPicking();
            // A null or empty header list is returned unchanged, without running the detail query.
            if (Picking?.Any() ?? false)
            {
                // All details are loaded in one query and matched in memory, not with one query
                // per picking.
                var Details = await GetDetails();
                Picking.ForEach(t => 
                {
                    // Where is lazy, so each picking's Details filters the full detail list again
                    // every time it is enumerated. For example, with 3 pickings and 40 details,
                    // each enumeration scans all 40.
                    t.Details = Details.Where(d => d.IDPicking.Equals(t.ID));
                });
            }

            return Picking;
        }

        /// <summary>
        /// PickingID is passed as an argument only when the filter has its placeholder.
        /// </summary>
        public Task<List<Entities.PickingDetail>> GetDetailsByProduct(Guid ProductID, Guid? PickingID)
        {
            // For product p and picking q, the filter becomes " Product = ? AND PickingID = ?"
            // with args (p, q). Without q it stays " Product = ?" with p alone.
            string Filter = " Product = ?";

            if (PickingID.HasValue)
                Filter += " AND PickingID = ?";

            return PickingID.HasValue ? GetDetails(Filter, ProductID, PickingID) : GetDetails(Filter, ProductID);
        }

        /// <summary>
        /// Totals each product across every picking; the non-aggregated columns come from one of
        /// the grouped rows.
        /// </summary>
        public Task<List<Entities.Picking2Pick>> GetToPickingProducts()
        {
            // The grouping is by Product only, so the sums, max(Stock) and count(*) span every
            // detail row of that product across all pickings, and TotalProducts counts lines, not
            // pickings.
            return _Database.Connection.QueryAsync<Entities.Picking2Pick>(@"SELECT
                                                                                Product,
                                                                                Description,
                                                                                Location,
                                                                                Code,
                                                                                WareHouse,
                                                                                Color,
                                                                                Size,
                                                                                BarCode,
                                                                                sum(RequestQtd) as RequestQtd,
                                                                                sum(PickingQtd) as PickingQtd,
                                                                                sum(LackingQtd) as LackingQtd,
                                                                                max(Stock) as Stock,
                                                                                count(*) as TotalProducts
                                                                            FROM PickingDetails
                                                                            GROUP BY
                                                                                Product
                                                                            ORDER BY
                                                                                Location,
                                                                                Code,
                                                                                WareHouse,
                                                                                Color,
                                                                                Size,
                                                                                BarCode");
        }

        /// <summary>
        /// Pickings that have no line for the given product.
        /// </summary>
        public Task<List<Entities.Picking>> GetMissingProduct(Guid ProductID)
        {
            // The LEFT JOIN keeps every picking. Where no detail row matched, PMissing.ID is null,
            // and the WHERE clause keeps just those pickings.
            return _Database.Connection.QueryAsync<Entities.Picking>(@"SELECT
                                                                            P.*
                                                                       FROM Picking P
                                                                       LEFT JOIN PickingDetails PMissing
                                                                           On
                                                                               PMissing.IDPicking = P.ID AND
                                                                               PMissing.Product  = ?
                                                                       WHERE
                                                                           PMissing.ID is null", ProductID);
        }

        public Task Remove(Guid PickingID)
        {
            // The callback runs on a synchronous connection inside a transaction, and an exception
            // there rolls back both deletes.
            return _Database.Connection.RunInTransactionAsync(t =>
            {
                _Remove(PickingID, t);
            });
        }

        public Task Save(Entities.Picking Item, IEnumerable<Entities.PickingDetail> Details)
        {
            return _Database.Connection.RunInTransactionAsync(t =>
            {
                _Save(Item, Details, t);
            });
        }

        /// <summary>
        /// Without a local ID the picking is matched by its PickingID, so saving a server order
        /// twice updates it instead of duplicating it.
        /// </summary>
        public void _Save(Entities.Picking Item, IEnumerable<Entities.PickingDetail> Details, SQLiteConnection connection)
        {
            if (Item.ID == 0)
            {
                // ExecuteScalar<int> yields 0 when no row matches, so the ID stays 0 and the
                // picking is inserted below.
                Item.ID = connection.ExecuteScalar<int>("SELECT ID FROM Picking WHERE PickingID = ? LIMIT 1", Item.PickingID);
            }

            if (Item.ID != 0)
                connection.Update(Item);
            else
                connection.Insert(Item);
            // Insert writes the AutoIncrement key back into Item.ID, so this local int holds the
            // local key after either branch. It is distinct from the Guid Item.PickingID.
            var PickingID = Item.ID;

            // When Details is null or empty, only the header is saved and the stored detail rows
            // are left as they are.
            if (Details?.Any() ?? false)
            {
                // Details are matched to existing rows by DetailID the same way, then tied to the
                // picking's local ID.
                var IDDetalhes = connection.Query<RecordInfo>("SELECT ID, DetailID as Entity FROM PickingDetails WHERE PickingID = ?", Item.PickingID);
                Details.ForEach(d =>
                {
                    d.IDPicking = PickingID;
                    // The lookup runs only for new details, and only when stored rows exist. A
                    // DetailID with no match makes FirstOrDefault return 0, so that detail is
                    // inserted.
                    if (d.ID == 0 && IDDetalhes.Any())
                    {
                        d.ID = IDDetalhes.Where(b => b.Entity.Equals(d.DetailID)).Select(b => b.ID).FirstOrDefault();
                    }

                    if (d.ID != 0)
                        connection.Update(d);
                    else
                        connection.Insert(d);
                });
            }
        }

        public void _Remove(Guid PickingID, SQLiteConnection connection)
        {
            // Both deletes key on the server Guid rather than the local ID, and they do nothing
            // when no rows match.
            connection.Execute("DELETE FROM Picking WHERE PickingID = ?", PickingID);
            connection.Execute("DELETE FROM PickingDetails WHERE PickingID = ?", PickingID);
        }

        public Task SaveDetail(PickingDetail Detail)
        {
            // A nonzero local ID means the row exists and is updated; a zero ID inserts a new row.
            if (Detail != null && Detail.ID != 0)
                return _Database.Connection.UpdateAsync(Detail);
            else
                return _Database.Connection.InsertAsync(Detail);
        }

        /// <summary>
        /// Remove and save share one transaction, so a failed save leaves the old picking intact.
        /// </summary>
        public Task Reload(Entities.Picking Item, IEnumerable<Entities.PickingDetail> Details)
        {
            return _Database.Connection.RunInTransactionAsync(t =>
            {
                // After this delete no stored row matches, so local IDs the picking and its
                // details carry are dropped and every row is inserted fresh.
                _Remove(Item.PickingID, t);
                Item.ID = 0;
                Details?.ForEach(d => d.ID = 0);
                _Save(Item, Details, t);
            });
        }

        /// <summary>
        /// Rolls line states up to each picking: all finished gives 10000, any finished or partial
        /// gives 100, otherwise 0; pickings with no _PickingStatus row get null.
        /// </summary>
        public Task RefreshPickingStatus()
        {
            // The correlated subquery runs once per Picking row. For example, 5 rows with 2
            // finished give 100, 5 of 5 give 10000, and 0 finished with 0 partial give 0; a row
            // with TotalRows 0 and TotalFinished 0 also gives 10000, because the counts are equal.
            return _Database.Connection.ExecuteAsync(@"UPDATE Picking
                                                        SET 
                                                            Status = (SELECT 
                                                                            case 
                                                                                when S.TotalRows = S.TotalFinished then 10000 
                                                                                when S.TotalFinished > 0 OR S.TotalPartial > 0 then 100
                                                                                else 0
                                                                             end  
                                                                      FROM _PickingStatus AS S 
                                                                      WHERE S.IDPicking = Picking.ID)");
        }

        public void Dispose()
        {

        }
    }
}
