/*
 * Stores the token set in a separate SQLite file, following the same pattern as the other
 * databases. Instance's factory runs the private constructor, which opens the static connection,
 * and then creates the TokensData table.
 */
using System;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;
using SQLite;

namespace Cysaria.Consumer.Mobile.Common.Databases.Sqlite
{
    public class TokensDatabase : BaseDatabase, ITokensDatabase
    {
        private static SQLiteAsyncConnection Database;

        public static readonly AsyncLazy<TokensDatabase> Instance = new AsyncLazy<TokensDatabase>(async () =>
        {
            var instance = new TokensDatabase();
            await Database.CreateTableAsync<TokensData>();
            return instance;
        });

        private TokensDatabase() : base("TokensDatabaseV1.db3")
        {
            Database = new SQLiteAsyncConnection(DatabasePath, DatabaseFlags, storeDateTimeAsTicks: true);
        }

        /// <summary>
        /// Returns null when no tokens are stored.
        /// </summary>
        public async Task<TokensData> GetAsync()
        {
            return await Database.Table<TokensData>().FirstOrDefaultAsync();
        }

        /// <summary>
        /// Clearing first by default keeps a single token row, so GetAsync reads the latest insert.
        /// </summary>
        public async Task<int> InsertAsync(TokensData tokensData, bool clearOld = true)
        {
            if (clearOld) await ClearAsync();

            return await Database.InsertAsync(tokensData);
        }

        public async Task<int> ClearAsync()
        {
            return await Database.DeleteAllAsync<TokensData>();
        }
    }
}
