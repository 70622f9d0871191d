/*
 * Obtains access tokens and keeps them in the local tokens database. With credentials, it requests
 * a new token set and stores it. Without them, it reads the stored set and, when that set has
 * expired, refreshes it through the SSO client and stores the replacement. Offline mode returns
 * the literal token "offline" without touching storage. Any failure other than a missing token
 * clears the stored tokens before rethrowing, so the next call without credentials throws
 * TokenDoesNotExistException.
 */
using System;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Clients;
using Cysaria.Consumer.Mobile.Common.Databases;
using Cysaria.Consumer.Mobile.Common.Databases.Sqlite;
using Cysaria.Consumer.Mobile.Common.Exceptions;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services.Base;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public class CysariaSsoService : BaseService, ICysariaSsoService
    {
        private readonly ICysariaSsoClient _ssoClient;
        private readonly ICookieService _cookieService;
        private ITokensDatabase _tokensDatabase;

        public CysariaSsoService(ICysariaSsoClient cysariaSsoClient)
        {
            _ssoClient = cysariaSsoClient;
            _cookieService = DependencyService.Get<ICookieService>();
            // Blocks until the tokens database is open, so later calls find it ready.
            _tokensDatabase = TokensDatabase.Instance.GetAwaiter().GetResult();
        }

        public async Task<string> GetAccessTokenAsync(AccountCredentials credentials = null)
        {
            try
            {
                // Logged before the offline check, so offline calls also leave an entry.
                Logger.Insert(LogLevel.Verbose, LogScope.CysariaSsoService, "GetAccessTokenAsync");
                if (GeneralSettings.Offline)
                {
                    return "offline";
                }
                if (credentials != null)
                {
                    return await GetNewTokenAsync(credentials);
                }
                else
                {
                    var getExistingTokenResponse = await GetExistingTokenAsync();
                    return getExistingTokenResponse.AccessToken;
                }
            }
            catch (TokenDoesNotExistException)
            {
                // A missing token is rethrown without logging or clearing, because there is
                // nothing stored to clear.
                throw;
            }
            catch (BadRequestException badRequestException)
            {
                Logger.Insert(LogLevel.Warning, LogScope.CysariaSsoService, "Could not get access token (BadRequestException).", badRequestException);
                // Clearing means later calls cannot reuse tokens that just failed; they must sign
                // in with credentials.
                await ClearAccessTokenAsync();
                throw;
            }
            catch (Exception ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.CysariaSsoService, "Could not get access token (Exception).", ex);
                await ClearAccessTokenAsync();
                throw;
            }
        }

        public async Task ClearAccessTokenAsync()
        {
            await _tokensDatabase.ClearAsync();
        }

        private async Task<string> GetNewTokenAsync(AccountCredentials credentials)
        {
            // Client failures propagate to GetAccessTokenAsync, which clears storage.
            var tokensData = await _ssoClient.GetTokenDataAsync(credentials);
            await _tokensDatabase.InsertAsync(tokensData, true);
            return tokensData.AccessToken;
        }

        /// <summary>
        /// Called directly, it neither logs nor clears storage on failure, unlike
        /// GetAccessTokenAsync; IsNewToken tells the caller that the token changed.
        /// </summary>
        public async Task<ExistingTokenResponse> GetExistingTokenAsync()
        {
            if (GeneralSettings.Offline)
            {
                return new ExistingTokenResponse { AccessToken = "offline" };
            }
            var tokenResponse = new ExistingTokenResponse();
            var tokensData = await _tokensDatabase.GetAsync();
            if (tokensData == null)
            {
                throw new TokenDoesNotExistException();
            }
            // The stored token is returned as is unless IsExpired reports expiry.
            tokenResponse.AccessToken = tokensData.AccessToken;

            if (tokensData.IsExpired())
            {
                // The refresh uses the stored refresh token; the new set replaces the old one
                // before its access token is returned.
                tokensData = await _ssoClient.RefreshTokensAsync(tokensData.RefreshToken);
                await _tokensDatabase.InsertAsync(tokensData, true);
                tokenResponse.IsNewToken = true;
                tokenResponse.AccessToken = tokensData.AccessToken;
            }

            return tokenResponse;
        }
    }
}
