/*
 * Names push platforms: fcm for Firebase Cloud Messaging, apns for Apple Push Notification
 * service.
 */
namespace Cysaria.Consumer.Mobile.Common
{
    public class Platforms
    {
        public const string FCM = "fcm";
        public const string APNS = "apns";
    }
}
