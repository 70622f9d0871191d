/*
 * Answers the shared code's device calls on Android. It gives the Secure Android ID as the device
 * id and Platforms.FCM as the platform name, drives the launcher badge through ShortcutBadger, and
 * opens the app's settings screen through Xamarin.Essentials. The assembly attribute registers it
 * with DependencyService.
 */
using System.Threading.Tasks;
using Android.Provider;
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Droid.Services;
using ME.Leolin.Shortcutbadger;
using Xamarin.Essentials;
using Xamarin.Forms;

[assembly: Dependency(typeof(DeviceService))]
namespace Cysaria.Consumer.Mobile.Droid.Services
{
    /// <summary>
    /// Android's answers to the device calls of the shared code.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        public Task<string> DeviceIdAsync()
        {
            // The value is read synchronously, so it is wrapped in an already completed task.
            return Task.FromResult(Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Settings.Secure.AndroidId));
        }

        public string Platform()
        {
            return Platforms.FCM;
        }

        public void UpdateNativeBadge(int count)
        {
            // A count of zero or below removes the badge instead of showing a number.
            if (count > 0)
            {
                ShortcutBadger.ApplyCount(Android.App.Application.Context, count);
            }
            else
            {
                ShortcutBadger.RemoveCount(Android.App.Application.Context);
            }
        }

        public void OpenNativeAppSettings()
        {
            AppInfo.ShowSettingsUI();
        }
    }
}
