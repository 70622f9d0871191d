/*
 * Kiosk settings fetched by tablet serial number: facility, client, and whether and where a splash
 * page shows.
 */
namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class KioskConfiguration
    {
        public int FacilityId { get; set; }
        public int ClientId { get; set; }

        public bool SplashScreenEnabled { get; set; }

        public string SplashUrl { get; set; }
    }
}
