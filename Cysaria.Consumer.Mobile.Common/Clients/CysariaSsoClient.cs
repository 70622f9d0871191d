/*
 * Gets tokens from the SSO token endpoint. GetTokenDataAsync sends a password grant built from the
 * phone number and PIN plus the client values in AuthenticationSettings. RefreshTokensAsync
 * exchanges a refresh token for new tokens. Both methods post a form-urlencoded body to
 * ServiceSettings.SSOTokenUrl through DataService without an access token, deserialize the reply
 * into TokensData, and log and rethrow any failure.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Clients.Base;
using Cysaria.Consumer.Mobile.Common.Exceptions;
using Cysaria.Consumer.Mobile.Common.Helpers;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Clients
{
    public class CysariaSsoClient : BaseClient, ICysariaSsoClient
    {
        public async Task<TokensData> GetTokenDataAsync(AccountCredentials credentials)
        {
            try
            {
                Logger.Insert(LogLevel.Verbose, LogScope.CysariaSsoClient, "GetTokenDataAsync");

                // The lowercase property names mirror the OAuth form field names. username carries
                // the phone number and password carries the PIN.
                var loginData = new LoginData()
                {
                    username = credentials.PhoneNumber,
                    password = credentials.Pin,
                    client_id = AuthenticationSettings.ClientId,
                    client_secret = AuthenticationSettings.ClientSecret,
                    grant_type = "password",
                    scope = AuthenticationSettings.Scope,
                    acr_values = AuthenticationSettings.AcrValues
                };

                var loginContent = new StringContent(loginData.ToQueryString(), Encoding.UTF8, "application/x-www-form-urlencoded");
                // No token argument is passed, because this request is the one that obtains a
                // token.
                return await DataService.SendDataGetResponseAsync<TokensData>(new Uri(ServiceSettings.SSOTokenUrl), loginContent).ConfigureAwait(false);
            }
            catch (BadRequestException ex)
            {
                // DataService turns an HTTP 400 into BadRequestException. It is caught separately
                // only to tag the log message, since both branches rethrow unchanged. This catch
                // must stay above catch (Exception), or the code does not compile.
                Logger.Insert(LogLevel.Error, LogScope.CysariaSsoClient, "Could not get TokensData (BadRequestException).", exception: ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.CysariaSsoClient, "Could not get TokensData (Exception).", exception: ex);
                throw;
            }
        }

        public async Task<TokensData> RefreshTokensAsync(string refreshToken)
        {
            try
            {
                Logger.Insert(LogLevel.Verbose, LogScope.CysariaSsoClient, "RefreshTokensAsync");

                // refreshToken is URL encoded, as the form body needs.
                var requestContent = new StringContent($"grant_type=refresh_token&refresh_token={Uri.EscapeDataString(refreshToken)}&client_id=YOUR_CLIENT_ID&client_secret=YOUR_CLIENT_SECRET", Encoding.UTF8, "application/x-www-form-urlencoded");
                // A null refreshToken makes Uri.EscapeDataString throw ArgumentNullException
                // before any request is sent. That exception lands in the general catch, where it
                // is logged and rethrown.
                return await DataService.SendDataGetResponseAsync<TokensData>(new Uri(ServiceSettings.SSOTokenUrl), requestContent).ConfigureAwait(false);
            }
            catch (BadRequestException ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.CysariaSsoClient, "Could not Refresh Tokens (BadRequestException).", exception: ex);
                throw;
            }
            catch (Exception ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.CysariaSsoClient, "Could not Refresh Tokens (Exception).", exception: ex);
                throw;
            }
        }
    } // End Class
}
