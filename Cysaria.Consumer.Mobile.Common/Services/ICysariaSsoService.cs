using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public interface ICysariaSsoService
    {
        /// <summary>
        /// With credentials, signs in and stores the new tokens; without, returns the stored token.
        /// </summary>
        Task<string> GetAccessTokenAsync(AccountCredentials credentials = null);
        Task ClearAccessTokenAsync();
        Task<ExistingTokenResponse> GetExistingTokenAsync();
    }
}
