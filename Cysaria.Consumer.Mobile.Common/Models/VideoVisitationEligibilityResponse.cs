/*
 * Carries the IsEligible flag that GetVideoVisitationEligibilityAsync deserializes from the
 * unwrapped response body.
 */
namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class VideoVisitationEligibilityResponse
    {
        public bool IsEligible { get; set; }
    }
}
