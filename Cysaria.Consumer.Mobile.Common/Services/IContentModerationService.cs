/*
 * Takes image bytes and an access token and returns an Azure Content Moderator Evaluate result.
 */
using System.Threading.Tasks;
using Microsoft.Azure.CognitiveServices.ContentModerator.Models;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public interface IContentModerationService
    {
        Task<Evaluate> EvaluateImageDataWithHttpMessagesAsync(byte[] imageData, string accessToken);
    }
}
