/*
 * Holds web app query parameter names for access token, locale, version, context and time zone.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class WebAppQueryParams
    {
        public const string AccessToken = "access_token";
        public const string Locale = "locale";
        public const string Version = "version";
        public const string Context = "context";
        public const string Timezone = "timezone";
    }
}
