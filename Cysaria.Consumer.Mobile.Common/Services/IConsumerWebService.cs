/*
 * Declares the app's calls for device registration, unread messages, runtime-log upload,
 * environment configuration, photo evaluation, video-visit eligibility and the user record. Every
 * method except IsRegisteredAsync takes an access token, and NavigationService and SplashViewModel
 * pass App.AccessToken.
 */
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public interface IConsumerWebService
    {
        Task RegisterAsync(string accessToken);
        Task UnregisterAsync(string accessToken);
        Task<bool> IsRegisteredAsync();
        Task<UnreadMessages> UnreadMessagesAsync(string accessToken);
        Task SendRuntimeLogs(string accessToken);
        Task<EnvironmentConfiguration> GetEnvironmentConfigurationAsync(string accessToken);
        Task<PhotoEvaluationResponse> SendPhotoEvaluationAsync(SendPhotoEvaluationRequest sendPhotoEvaluationRequest, string accessToken);
        Task<bool> IsEligibleForVideoVisitation(string accessToken);
        Task<CysaRiaUser> GetCysaRiaUserAsync(string accessToken);
    }
}
