/*
 * Holds root-relative web app API paths for configuration, device registration and unregistration,
 * unread messages, logs, photo evaluation, video eligibility and user lookup.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class WebAppApiEndpoints
    {
        public const string EnvironmentConfigurationPath = "/api/EnvironmentConfiguration";
        public const string RegisterDevicePath = "/api/RegisterDevice";
        public const string UnreadMessagesPath = "/api/UnreadMessages";
        public const string UnregisterDevicePath = "/api/UnregisterDevice";
        public const string SendLogsPath = "/api/Log";
        public const string SendPhotoEvaluation = "/api/SendPhotoEvaluation";
        public const string IsEligibleForVideoVisitationPath = "/api/VideoVisitationEligibility";
        public const string CysaRiaUserPath = "/api/CysaRiaUser";
    }
}
