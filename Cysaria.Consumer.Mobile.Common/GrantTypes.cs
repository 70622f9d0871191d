/*
 * Holds the OAuth grant_type values for password sign-in and token refresh.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class GrantTypes
    {
        public const string password = "password";
        public const string refresh_token = "refresh_token";
    }
}
