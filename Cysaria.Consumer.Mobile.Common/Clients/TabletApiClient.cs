/*
 * Fetches kiosk configuration from the tablet API by serial number. It logs through Logger only
 * when one exists, and logs and rethrows any failure.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Clients.Base;
using Cysaria.Consumer.Mobile.Common.Exceptions;
using Cysaria.Consumer.Mobile.Common.Helpers;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Clients
{
    public class TabletApiClient : BaseClient, ITabletApiClient
    {
        public async Task<KioskConfiguration> GetKioskConfigurationAsync(string serialNumber)
        {
            try
            {
                Logger?.Insert(LogLevel.Verbose, LogScope.TabletApiClient, "GetKioskConfigurationAsync");

                // A null token is passed, so no access token goes with this call. The serial
                // number is placed in the query string as given. GetDataAsync unwraps a "result"
                // property if the body has one.
                return await DataService.GetDataAsync<KioskConfiguration>(new Uri($"{ServiceSettings.TabletApiUrl}/api/v1/kiosk/configuration?serialNumber={serialNumber}"), null).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger?.Insert(LogLevel.Error, LogScope.TabletApiClient, $"Could not get Kiosk Configuration for Serial Number: {serialNumber}", exception: ex);
                throw;
            }
        }
    }
}
