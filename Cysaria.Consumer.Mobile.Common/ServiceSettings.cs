/*
 * Service endpoints and hosts used by the app's clients. WebAppUrl, SSOTokenUrl and TabletApiUrl
 * are static readonly, so each can take an environment variable value and falls back to a built-in
 * address when the variable is unset. The rest are compile-time constants, so their values are
 * copied into any calling assembly at build time. ConsumerWebClient appends /api paths to
 * WebAppUrl, TabletApiClient appends a versioned path to TabletApiUrl, and CysariaSsoClient posts
 * to SSOTokenUrl as it is.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public static class ServiceSettings
    {
        /// <summary>
        /// GetEnvironmentVariable returns null when the variable is unset, so ?? picks the default.
        /// The value is read once, at type initialization, so later changes to the variable have no
        /// effect. Callers append paths starting with a slash, so a value ending in a slash gives a
        /// double slash.
        /// </summary>
        public static readonly string WebAppUrl = System.Environment.GetEnvironmentVariable("CYSARIA_WEBAPP_URL") ?? "https://consumerappv2.apps.example";
        public const string InteleMessageURL = "https://messagingv2.apps.example";
        public const string InteleMessageHost = "messagingv2.apps.example";
        public const string InteleVisitSchedulerUrl = "https://intelevisit-scheduler.apps.example/Customer";
        public const string InteleVisitSchedulerHost = "intelevisit-scheduler.apps.example";
        public static readonly string SSOTokenUrl = System.Environment.GetEnvironmentVariable("CYSARIA_SSO_TOKEN_URL") ?? "https://ssov2.apps.example/connect/token";
        public const string SSOHost = "ssov2.apps.example";
        public const string SignalingHubUrl = "https://intelevisit-signaling.apps.example/VideoSignalingHub";
        public static readonly string TabletApiUrl = System.Environment.GetEnvironmentVariable("CYSARIA_TABLETAPI_URL") ?? "https://apis.gateway.example/tabletapi";
        public const string ListenConnectionString = "Endpoint=sb://notification-hub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=YOUR_SHARED_ACCESS_KEY";
        public const string NotificationHubName = "ConnectMobileNotificationHub";
        public const string FaqUrl = "https://www.company.example/family-and-friends/faqs/";
        public const string SignUpUrl = "https://www.company.example/family-and-friends/customer-calling-plans/";
    }
}
