/*
 * Keeps runtime logs in a local SQLite file through one static connection. Instance's factory runs
 * the private constructor, which opens the connection, and then creates the RuntimeLog table
 * before returning the object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;
using SQLite;

namespace Cysaria.Consumer.Mobile.Common.Databases.Sqlite
{
    public class LogDatabase : BaseDatabase, ILogDatabase
    {
        /// <summary>
        /// Static and assigned by the constructor, so it stays null until Instance's factory has
        /// run.
        /// </summary>
        private static SQLiteAsyncConnection Database;

        public static readonly AsyncLazy<LogDatabase> Instance = new AsyncLazy<LogDatabase>(async () =>
        {
            var instance = new LogDatabase();
            await Database.CreateTableAsync<RuntimeLog>();
            return instance;
        });

        private LogDatabase() : base("LogDatabase.db3")
        {
            Database = new SQLiteAsyncConnection(DatabasePath, DatabaseFlags, storeDateTimeAsTicks: true);
        }

        public Task<List<RuntimeLog>> ListAsync()
        {
            return Database.Table<RuntimeLog>().ToListAsync();
        }

        public Task<int> InsertAsync(RuntimeLog runtimeLog)
        {
            return Database.InsertAsync(runtimeLog);
        }

        public Task<int> ClearAsync()
        {
            return Database.DeleteAllAsync<RuntimeLog>();
        }

        public Task TrimAsync(int count)
        {
            // Deletes rows whose LogDate is among the count oldest dates, so rows sharing one of
            // those dates go too. For example, count 2 with three equal oldest dates removes all
            // three rows. Count 0 deletes nothing, and a negative count means no SQLite limit, so
            // the table is cleared.
            return Database.ExecuteAsync("DELETE FROM RuntimeLog WHERE LogDate in (SELECT LogDate FROM RuntimeLog ORDER BY LogDate ASC LIMIT ?)", count);
        }
    }
}
