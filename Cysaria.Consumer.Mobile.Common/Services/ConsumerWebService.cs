/*
 * Wraps the consumer web client for device registration, unread counts, log upload, environment
 * configuration, photo evaluation, video eligibility and user lookup. Every method except
 * IsRegisteredAsync first checks GeneralSettings.Offline and then skips the network, returning
 * nothing, a default instance, or true for video eligibility. Registration state lives in the
 * local registration database: RegisterAsync stores the server's result, UnregisterAsync reads it
 * to unregister and then clears it, and IsRegisteredAsync only checks that a row exists. Each
 * networked call uses the access token the caller passes in.
 */
using System;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Clients;
using Cysaria.Consumer.Mobile.Common.Databases;
using Cysaria.Consumer.Mobile.Common.Databases.Sqlite;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services.Base;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public class ConsumerWebService : BaseService, IConsumerWebService
    {
        private readonly IConsumerWebClient _consumerWebClient;
        private readonly IDeviceService _deviceService;
        private IRegistrationDatabase _registrationDatabase;

        public ConsumerWebService(IConsumerWebClient consumerWebClient)
        {
            _consumerWebClient = consumerWebClient;
            // Resolved through DependencyService, unlike the client, which is injected.
            _deviceService = DependencyService.Get<IDeviceService>();
            // Waits for the database to open, so a call made right after construction finds it.
            _registrationDatabase = RegistrationDatabase.Instance.GetAwaiter().GetResult();
        }

        public async Task RegisterAsync(string accessToken)
        {
            if (GeneralSettings.Offline)
            {
                return;
            }
            var deviceId = await _deviceService.DeviceIdAsync();
            var platform = _deviceService.Platform();
            // If this call throws, the exception reaches the caller and no registration is stored.
            var registrationResult = await _consumerWebClient.RegisterDeviceAsync(deviceId, platform, accessToken);
            await _registrationDatabase.InsertAsync(registrationResult.RegistrationData, true);
        }

        public async Task UnregisterAsync(string accessToken)
        {
            if (GeneralSettings.Offline)
            {
                return;
            }
            var registrationData = await _registrationDatabase.GetAsync();
            // With no stored registration there is nothing to unregister, so the server is not
            // contacted.
            if (registrationData == null)
            {
                return;
            }
            await _consumerWebClient.UnregisterDeviceAsync(registrationData, accessToken);
            // Clears local data only after the server call succeeds; if that call throws, the row
            // stays and IsRegisteredAsync still reports true.
            await _registrationDatabase.ClearAsync();
        }

        /// <summary>
        /// Reads local storage only, so it answers the same online and offline.
        /// </summary>
        public async Task<bool> IsRegisteredAsync()
        {
            var registrationData = await _registrationDatabase.GetAsync();
            return registrationData != null;
        }

        public async Task<UnreadMessages> UnreadMessagesAsync(string accessToken)
        {
            if (GeneralSettings.Offline)
            {
                return new UnreadMessages(0);
            }
            return await _consumerWebClient.NumberOfUnreadMessagesAsync(accessToken);
        }

        public async Task SendRuntimeLogs(string accessToken)
        {
            if (GeneralSettings.Offline)
            {
                return;
            }
            // Logger.ListAsync trims the store to 500 entries before listing, so an upload carries
            // about 500 entries at most.
            var runtimeLogList = await Logger.ListAsync();
            if (runtimeLogList.Count > 0)
            {
                await _consumerWebClient.SendRuntimeLogsAsync(runtimeLogList, accessToken);
                // Removes only the listed entries, the oldest ones, after a successful upload; logs
                // written between listing and removing stay for the next upload.
                await Logger.TrimAsync(runtimeLogList.Count);
            }
        }

        public async Task<EnvironmentConfiguration> GetEnvironmentConfigurationAsync(string accessToken)
        {
            if (GeneralSettings.Offline)
            {
                // Offline, the blank configuration has null strings, a zero minimum version,
                // InteleVisitEnabled false and an empty route list.
                return new EnvironmentConfiguration();
            }
            return await _consumerWebClient.GetEnvironmentConfigurationAsync(accessToken);
        }

        public async Task<PhotoEvaluationResponse> SendPhotoEvaluationAsync(SendPhotoEvaluationRequest sendPhotoEvaluationRequest, string accessToken)
        {
            if (GeneralSettings.Offline)
            {
                // Offline, the returned document id is 0.
                return new PhotoEvaluationResponse();
            }
            return await _consumerWebClient.SendPhotoEvaluationAsync(sendPhotoEvaluationRequest, accessToken);
        }

        public async Task<bool> IsEligibleForVideoVisitation(string accessToken)
        {
            if (GeneralSettings.Offline)
            {
                // Offline, video visitation is treated as allowed.
                return true;
            }
            var response = await _consumerWebClient.GetVideoVisitationEligibilityAsync(accessToken);
            return response.IsEligible;
        }

        public async Task<CysaRiaUser> GetCysaRiaUserAsync(string accessToken)
        {
            if (GeneralSettings.Offline)
            {
                // Offline, an empty user with a null id is returned.
                return new CysaRiaUser();
            }
            return await _consumerWebClient.GetCysaRiaUserAsync(accessToken);
        }
    }
}
