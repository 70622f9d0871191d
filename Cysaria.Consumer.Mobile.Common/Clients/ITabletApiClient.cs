/*
 * Contract for fetching a kiosk's configuration from the tablet API by its serial number.
 */
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Clients
{
    public interface ITabletApiClient
    {
        Task<KioskConfiguration> GetKioskConfigurationAsync(string serialNumber);
    }
}
