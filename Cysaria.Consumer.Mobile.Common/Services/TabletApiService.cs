/*
 * Passes kiosk configuration lookups by tablet serial number straight to the tablet API client,
 * with no offline check, caching or error handling; client exceptions reach the caller unchanged.
 */
using Cysaria.Consumer.Mobile.Common.Clients;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services.Base;
using System.Threading.Tasks;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public class TabletApiService : BaseService, ITabletApiService
    {
        private readonly ITabletApiClient _tabletApiClient;

        public TabletApiService(ITabletApiClient tabletApiClient)
        {
            _tabletApiClient = tabletApiClient;
        }

        public async Task<KioskConfiguration> GetKioskConfigurationAsync(string serialNumber)
        {
            return await _tabletApiClient.GetKioskConfigurationAsync(serialNumber);
        }
    }
}
