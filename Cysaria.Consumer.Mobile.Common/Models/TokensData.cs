/*
 * Holds a token endpoint reply, success or error, plus the local time it was created, and reports
 * expiry with a safety margin. The JSON names follow the OAuth token response fields.
 * TokensDatabase also stores the same object as a table row.
 */
using System;
using Newtonsoft.Json;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class TokensData
    {
        [JsonProperty("id_token", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string IdToken { get; set; }

        [JsonProperty("access_token", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string RefreshToken { get; set; }

        [JsonProperty("token_type", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string TokenType { get; set; }

        [JsonProperty("expires_in", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ExpiresIn { get; set; }

        [JsonProperty("error", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Error { get; set; }

        [JsonProperty("error_description", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Created has no JSON mapping, so a deserialized reply gets the parse time set by the
        /// constructor.
        /// </summary>
        public DateTime Created { get; set; }

        public TokensData()
        {
            Created = DateTime.Now;
        }

        public bool IsExpired()
        {
            // For ExpiresIn 3600 and a 10-minute offset, the tokens count as expired 50 minutes
            // after Created. When expires_in is absent, ExpiresIn stays 0 and the object is
            // expired at once.
            DateTime expirationDate = Created.AddSeconds(ExpiresIn).AddMinutes(-GeneralSettings.TokenExpirationOffsetMinutes);
            return DateTime.Now > expirationDate;
        }
    }
}
