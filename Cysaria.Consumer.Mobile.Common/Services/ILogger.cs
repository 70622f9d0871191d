/*
 * Writes runtime log entries by level, scope, message and optional exception; inserting is
 * synchronous, while listing, clearing and trimming return tasks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public interface ILogger
    {
        void Insert(LogLevel logLevel, LogScope logScope, string message);
        void Insert(LogLevel logLevel, LogScope logScope, string message, Exception exception);
        Task<List<RuntimeLog>> ListAsync(string[] logLevels = null);
        Task ClearAsync();
        Task TrimAsync(int count);
    }
}
