using System;
using System.IO;
using System.Threading.Tasks;
using SQLite;

using PrilaTec.Classes;
using PrilaTec.Classes.Entities;

namespace PrilaTec.Classes
{
    public class Database
    {
		public const int LAST_VERSION = 3;
        const string FILENAME = "PrilaTec.db3";
        /// <summary>
        /// Create makes the file when it is missing, and SharedCache lets connections in the same
        /// process share one cache.
        /// </summary>
        const SQLiteOpenFlags Flags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create |
            SQLiteOpenFlags.SharedCache;

        /// <summary>
        /// The factory is async, so Task.Run unwraps its task and awaiting Instance gives the
        /// initialized Database; later awaits reuse the same completed task.
        /// </summary>
        public static readonly AsyncLazy<Database> Instance = new AsyncLazy<Database>(async () =>
        {
            var instance = new Database();

            await instance.Initialize();

            return instance;
        });

        static SQLiteAsyncConnection database;

        private static int _CurrentVersion;
        public static int CurrentVersion => _CurrentVersion;

        public static string Path => System.IO.Path.Combine(SharedClass.Settings.Application.Direcotries.ApplicationFolder, FILENAME);
        public SQLiteAsyncConnection Connection => database;

        public Database()
        {
            // Assigns the static connection that every member below uses.
            database = new SQLiteAsyncConnection(Database.Path, Flags);
        }

        public async Task UpgradeDatabase()
        {
            _CurrentVersion = await GetDataBaseVersion();

			if (_CurrentVersion < Database.LAST_VERSION)
			{
                // Picks the first missing step: version 0 or 1 maps to case 1 or 2 and rebuilds
                // the _PickingStatus view, while version 2 maps to case 3, which needs no work.
                // For example, a new file reads user_version 0, so case 1 runs UpgradeFrom1To2 and
                // the version is then stamped as 3.
                switch (_CurrentVersion + 1)
				{
				    case 1:
				    case 2:
                        await UpgradeFrom1To2();
                        break;
				    case 3:
                        break;
				    default:
                        throw new Exception("Não foi possível atualizar a base dados local");
				}
				await this.SetDatabaseToVersion(Database.LAST_VERSION);
				_CurrentVersion = Database.LAST_VERSION;
			}
        }

        private async Task UpgradeFrom1To2()
        {
            // Dropping the view first lets this step run again, because CREATE VIEW fails when the
            // view already exists.
            await database.ExecuteAsync("DROP VIEW IF EXISTS [_PickingStatus];");
            // For each IDPicking, counts all detail rows and, separately, the finished rows
            // (picked at least the requested quantity), rows with a shortage, partly picked
            // non-manual rows, and rows with neither quantity recorded yet.
            await database.ExecuteAsync(@"CREATE VIEW [_PickingStatus] AS 
                                            SELECT 
                                                IDPicking, 
                                                ParentDescription,
                                                PickingQtd,
                                                LackingQtd,
                                                count(*) as TotalRows, 
                                                count(case when PickingQtd >= RequestQtd then 1 else NULL end) as TotalFinished,        
                                                count(case when LackingQtd > 0 then 1 else NULL end) as TotalLacking,
                                                count(case when Manual = 0 AND PickingQtd > 0 AND PickingQtd != RequestQtd then 1 else NULL end) as TotalPartial,
                                                count(case when LackingQtd IS NULL AND PickingQtd IS NULL then 1 else NULL end) as TotalPending
                                            FROM PickingDetails
                                            GROUP BY
                                                IDPicking
                                            ORDER BY
                                                IDPicking;");
        }

        public async Task<System.IO.FileInfo> Backup()
        {
            // Ticks in the name give each backup its own file, for example
            // bk_638000000000000000_PrilaTec.db3.
            FileInfo loFile = new FileInfo(System.IO.Path.Combine(SharedClass.Settings.Application.Direcotries.ApplicationFolder, $"bk_{DateTime.Now.Ticks}_{FILENAME}"));

            // The copy is skipped when a file with that name already exists.
            if (!loFile.Exists)
                await database.BackupAsync(loFile.FullName, "main");

            // FileInfo caches its state from the Exists check above, so Refresh is needed for
            // Exists and Length to show the new backup.
            loFile.Refresh();

            return loFile;
        }

        public async Task ClearBD()
        {
            // The connection has to be closed before the file can be deleted and a fresh file
            // opened at the same path.
            await database.CloseAsync();

            File.Delete(Database.Path);

            database = new SQLiteAsyncConnection(Database.Path, Flags);

            // Rebuilds the empty schema on the new file, then UpgradeDatabase stamps LAST_VERSION
            // on it.
            await this.Initialize();
            await this.UpgradeDatabase();
        }

        private async Task Initialize()
        {
            await CreateDatabase();

            // SQLite sets foreign key enforcement per connection, so it is switched on here for
            // the shared connection.
            await database.ExecuteAsync(@"PRAGMA foreign_keys = ON");

            _CurrentVersion = await GetDataBaseVersion();
        }

        private async Task CreateDatabase()
        {
            // sqlite-net creates missing tables and adds missing columns for each entity, so this
            // also runs safely against an existing file.
            await database.CreateTableAsync<Picking>();
            await database.CreateTableAsync<PickingDetail>();
            await database.CreateTableAsync<Packing>();
            await database.CreateTableAsync<PackingImages>();
            await database.CreateTableAsync<MaterialRequest>();
        }

        private Task<int> GetDataBaseVersion()
        {
            // user_version is an integer SQLite keeps in the file header; a new database reads 0.
            return database.ExecuteScalarAsync<int>(@"PRAGMA user_version");
        }

        private Task SetDatabaseToVersion(int version)
        {
            return database.ExecuteAsync($@"PRAGMA user_version={version}");
        }
    }
}
