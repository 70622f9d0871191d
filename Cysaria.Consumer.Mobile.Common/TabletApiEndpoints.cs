/*
 * Holds the tablet API path for fetching kiosk configuration.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class TabletApiEndpoints
    {
        public const string KioskConfiguration = "/api/v1/kiosk/configuration";
    }
}
