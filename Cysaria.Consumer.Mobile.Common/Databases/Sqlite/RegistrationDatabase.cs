/*
 * Stores the device registration record in its own SQLite file. The static connection is created
 * when Instance's factory constructs the object, and the factory then creates the RegistrationData
 * table.
 */
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;
using SQLite;

namespace Cysaria.Consumer.Mobile.Common.Databases.Sqlite
{
    internal class RegistrationDatabase : BaseDatabase, IRegistrationDatabase
    {
        private static SQLiteAsyncConnection Database;

        public static readonly AsyncLazy<RegistrationDatabase> Instance = new AsyncLazy<RegistrationDatabase>(async () =>
        {
            var instance = new RegistrationDatabase();
            await Database.CreateTableAsync<RegistrationData>();
            return instance;
        });

        private RegistrationDatabase() : base("RegistrationDatabase.db3")
        {
            Database = new SQLiteAsyncConnection(DatabasePath, DatabaseFlags, storeDateTimeAsTicks: true);
        }

        /// <summary>
        /// Returns the first row, or null when the table is empty.
        /// </summary>
        public Task<RegistrationData> GetAsync()
        {
            return Database.Table<RegistrationData>().FirstOrDefaultAsync();
        }

        /// <summary>
        /// With the default clearOld the table is emptied first, so at most one row remains.
        /// Passing false lets rows accumulate, and GetAsync then returns just one of them.
        /// </summary>
        public async Task<int> InsertAsync(RegistrationData registrationData, bool clearOld = true)
        {
            if (clearOld) await ClearAsync();

            return await Database.InsertAsync(registrationData);
        }

        public Task<int> ClearAsync()
        {
            return Database.DeleteAllAsync<RegistrationData>();
        }
    }
}
