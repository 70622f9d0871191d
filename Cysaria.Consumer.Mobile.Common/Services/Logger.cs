/*
 * Writes each log entry to the console and to a local log database, and lists, trims or clears
 * that database for upload. Inserts start the database write without awaiting it, so callers do
 * not wait and never see write errors. Listing trims the store to 500 entries before returning
 * them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Databases;
using Cysaria.Consumer.Mobile.Common.Databases.Sqlite;
using Cysaria.Consumer.Mobile.Common.Extensions;
using Cysaria.Consumer.Mobile.Common.Models;
using Xamarin.Essentials;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public class Logger : ILogger
    {
        private ILogDatabase _logDatabase;

        public Logger()
        {
            // Waits for the database to open, so Insert never finds _logDatabase null.
            _logDatabase = LogDatabase.Instance.GetAwaiter().GetResult();
        }

        /// <summary>
        /// LogDate uses local time; LogOrigin records the app name and version.
        /// </summary>
        public void Insert(LogLevel logLevel, LogScope logScope, string message)
        {
            Console.WriteLine($"LogLevel: {logLevel} LogScope: {logScope} Message: {message}");

            var runtimeLog = new RuntimeLog
            {
                LogLevel = logLevel.ToString(),
                LogScope = logScope.ToString(),
                LogMessage = message,
                LogDate = DateTime.Now,
                LogOrigin = $"{AppInfo.Name} {AppInfo.Version}"
            };
            // Not awaited, so the entry may not be stored yet when Insert returns, and a failed
            // write is never observed here.
            _logDatabase.InsertAsync(runtimeLog);
        }

        public void Insert(LogLevel logLevel, LogScope logScope, string message, Exception ex)
        {
            // Folds the exception text into the message, so the stored entry has no separate
            // exception field.
            message = $"{message} | exception: {ex.LogMessage()}";
            Console.WriteLine($"LogLevel: {logLevel} LogScope: {logScope} Message: {message}");

            var runtimeLog = new RuntimeLog
            {
                LogLevel = logLevel.ToString(),
                LogScope = logScope.ToString(),
                LogMessage = message,
                LogDate = DateTime.Now,
                LogOrigin = $"{AppInfo.Name} {AppInfo.Version}"
            };
            _logDatabase.InsertAsync(runtimeLog);
        }

        public async Task<System.Collections.Generic.List<RuntimeLog>> ListAsync(string[] logLevels = null)
        {
            var runtimeLogList = await _logDatabase.ListAsync();
            // E.g. with 520 stored entries it trims 20, leaving 500.
            if (runtimeLogList.Count > 500)
            {
                await _logDatabase.TrimAsync(runtimeLogList.Count - 500);
                // The trimmed list is read again, then filtered by logLevels like any other.
                runtimeLogList = await _logDatabase.ListAsync();
            }
            // A null filter returns every entry; otherwise only entries whose level string is
            // listed, e.g. new[] { "Error" }; an empty array returns none.
            return logLevels == null ? runtimeLogList : runtimeLogList.Where(l => logLevels.Contains(l.LogLevel)).ToList();
        }

        public async Task ClearAsync()
        {
            await _logDatabase.ClearAsync();
        }

        public async Task TrimAsync(int count)
        {
            await _logDatabase.TrimAsync(count);
        }
    }
}
