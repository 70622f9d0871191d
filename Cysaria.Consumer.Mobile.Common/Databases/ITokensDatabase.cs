/*
 * Has the same read, insert and clear shape as the registration store, for TokensData, with
 * clearOld also defaulting to true.
 */
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Databases
{
    public interface ITokensDatabase
    {
        Task<TokensData> GetAsync();
        Task<int> InsertAsync(TokensData tokensData, bool clearOld = true);
        Task<int> ClearAsync();
    }
}
