/*
 * Wraps a Content Moderator image evaluation for sending to the web service.
 */
using Microsoft.Azure.CognitiveServices.ContentModerator.Models;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class SendPhotoEvaluationRequest
    {
        public Evaluate Evaluate { get; set; }
    }
}
