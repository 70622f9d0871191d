/*
 * Sends image bytes to Azure Content Moderator and returns its evaluation. The client is built on
 * first use from the cognitive service key and URL in the environment configuration, then kept for
 * the life of the service.
 */
using Microsoft.Azure.CognitiveServices.ContentModerator;
using Microsoft.Azure.CognitiveServices.ContentModerator.Models;
using Cysaria.Consumer.Mobile.Common.Services.Base;
using System.IO;
using System.Threading.Tasks;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public class ContentModerationService : BaseService, IContentModerationService
    {
        private readonly IEnvironmentService _environmentService;
        private ContentModeratorClient Client { get; set; }

        public ContentModerationService(IEnvironmentService environmentService)
        {
            _environmentService = environmentService;
        }

        public async Task<Evaluate> EvaluateImageDataWithHttpMessagesAsync(byte[] imageData, string accessToken)
        {
            if (Client == null)
            {
                var environmentConfiguration = await _environmentService.GetEnvironmentConfiguration(accessToken);
                Authenticate(environmentConfiguration.CognitiveServiceApiKey, environmentConfiguration.CognitiveServiceUrl);
            }

            // The stream wraps the caller's array without copying it and is disposed when the
            // method returns.
            using var memoryStream = new MemoryStream(imageData);

            var response = await Client.ImageModeration.EvaluateFileInputWithHttpMessagesAsync(memoryStream);
            // Only the body is returned; the HTTP status and headers are dropped.
            return response.Body;
        }

        private void Authenticate(string key, string endpoint)
        {
            // Create and initialize an instance of the Content Moderator API wrapper
            Client = new ContentModeratorClient(new ApiKeyServiceClientCredentials(key))
            {
                Endpoint = endpoint
            };
        }
    }
}
