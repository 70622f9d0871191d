/*
 * Looks up a KioskConfiguration by serial number alone, without an access token.
 */
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public interface ITabletApiService
    {
        Task<KioskConfiguration> GetKioskConfigurationAsync(string serialNumber);
    }
}
