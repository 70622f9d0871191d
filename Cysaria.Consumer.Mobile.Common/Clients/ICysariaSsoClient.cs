/*
 * Contract for getting tokens, either from account credentials or by exchanging a refresh token.
 */
using Cysaria.Consumer.Mobile.Common.Models;
using System.Threading.Tasks;

namespace Cysaria.Consumer.Mobile.Common.Clients
{
    public interface ICysariaSsoClient
    {
        Task<TokensData> GetTokenDataAsync(AccountCredentials credentials);
        Task<TokensData> RefreshTokensAsync(string refreshToken);
    }
}
