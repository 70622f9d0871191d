/*
 * Client id, client secret, scope and acr values that CysariaSsoClient puts into its
 * password-grant form body when it requests tokens.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public static class AuthenticationSettings
    {
        public const string ClientId = "YOUR_CLIENT_ID";
        public const string ClientSecret = "YOUR_CLIENT_SECRET";
        public const string Scope = "openid profile offline_access";
        public const string AcrValues = "auth_types:customer";
    }
}
