/*
 * Carries an access token and whether it was just refreshed.
 */
namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class ExistingTokenResponse
    {
        public string AccessToken { get; set; }
        public bool IsNewToken { get; set; }
    }
}
