using System;
using SQLite;

namespace Cysaria.Consumer.Mobile.Common.Databases.Sqlite
{
    public class BaseDatabase
    {
        /// <summary>
        /// The file is created on first open if it does not exist.
        /// </summary>
        public const SQLiteOpenFlags DatabaseFlags =
        // open the database in read/write mode
        SQLiteOpenFlags.ReadWrite |
        // create the database if it doesn't exist
        SQLiteOpenFlags.Create |
        // enable multi-threaded database access
        SQLiteOpenFlags.SharedCache;

        private string DatabaseFilename { get; set; }

        public BaseDatabase(string databaseFileName)
        {
            DatabaseFilename = databaseFileName;
        }

        /// <summary>
        /// The file sits in the app's local data folder, so it lasts until the app's data is
        /// removed.
        /// </summary>
        public string DatabasePath
        {
            get
            {
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), DatabaseFilename);
            }
        }

    }
}
