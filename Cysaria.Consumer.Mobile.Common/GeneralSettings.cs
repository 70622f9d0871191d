/*
 * App-wide constants for photo size and quality and for the token expiry margin, plus a mutable
 * Offline flag.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public static class GeneralSettings
    {
        public const int MaxPhotoSize = 1200;
        public static bool Offline;
        public const int PhotoQuality = 100;
        public const int TokenExpirationOffsetMinutes = 10;
    }
}
