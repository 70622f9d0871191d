/*
 * Holds shared constants: a blank-page address, a user-agent name and an app version number.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class Constants
    {
        public const string aboutBlank = "about:blank";
        public const string UserAgent = "Cysaria.Consumer.Mobile";
        public const int AppVersion = 4;
    }
}
