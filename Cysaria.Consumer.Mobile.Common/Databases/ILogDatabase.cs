/*
 * Storage contract for runtime log entries: list them all, add one, delete all, or delete the
 * oldest count entries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Databases
{
    public interface ILogDatabase
    {
        Task<List<RuntimeLog>> ListAsync();
        Task<int> InsertAsync(RuntimeLog runtimeLog);
        Task<int> ClearAsync();
        Task TrimAsync(int count);
    }
}
