/*
 * Contract for the consumer web app client: device registration and unregistration, unread message
 * count, runtime log upload, environment configuration, photo evaluation, video visitation
 * eligibility and the current user. Each method takes the access token to send with its request.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Clients
{
    public interface IConsumerWebClient
    {
        Task<RegistrationResult> RegisterDeviceAsync(string deviceId, string platform, string accessToken);
        Task<UnreadMessages> NumberOfUnreadMessagesAsync(string accessToken);
        Task UnregisterDeviceAsync(RegistrationData registrationData, string accessToken);
        Task SendRuntimeLogsAsync(List<RuntimeLog> logs, string accessToken);
        Task<EnvironmentConfiguration> GetEnvironmentConfigurationAsync(string accessToken);
        Task<PhotoEvaluationResponse> SendPhotoEvaluationAsync(SendPhotoEvaluationRequest sendPhotoEvaluationRequest, string accessToken);
        Task<VideoVisitationEligibilityResponse> GetVideoVisitationEligibilityAsync(string accessToken);
        Task<CysaRiaUser> GetCysaRiaUserAsync(string accessToken);
    }
}
