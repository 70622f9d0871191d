// Stand-in for the Android host: activities, bundles, the device id and the launcher badge. No
// device is here, so what the app asks of it is printed and recorded.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Content
{
    public class ContentResolver
    {
    }

    public class Context
    {
        public ContentResolver ContentResolver { get; } = new ContentResolver();
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// The device's id, settable for a run.
            /// </summary>
            public static string DeviceId { get; set; } = "5d1e0b7a9c3f2e41";

            public static string GetString(ContentResolver resolver, string name)
            {
                return name == AndroidId ? DeviceId : null;
            }
        }
    }
}

namespace ME.Leolin.Shortcutbadger
{
    /// <summary>
    /// The launcher icon's badge.
    /// </summary>
    public static class ShortcutBadger
    {
        public static int Count { get; private set; }

        public static bool ApplyCount(Context context, int badgeCount)
        {
            Count = badgeCount;
            Console.WriteLine($"[device] launcher badge: {badgeCount}");
            return true;
        }

        public static bool RemoveCount(Context context)
        {
            return ApplyCount(context, 0);
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public static class Application
    {
        public static Context Context { get; internal set; }
    }

    /// <summary>
    /// The Android OS's side of an activity: Perform* are what the OS calls.
    /// </summary>
    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Application.Context = this;
            // An app's own folders always exist on a phone.
            foreach (var folder in new[] { Environment.SpecialFolder.MyDocuments, Environment.SpecialFolder.LocalApplicationData })
            {
                System.IO.Directory.CreateDirectory(Environment.GetFolderPath(folder, Environment.SpecialFolderOption.DoNotVerify));
            }
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnResume()
        {
        }

        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        public void PerformPause()
        {
            OnPause();
        }

        public void PerformResume()
        {
            OnResume();
        }

        /// <summary>
        /// Starts the assembly's MainLauncher activity, as the OS does when the app's icon is
        /// tapped.
        /// </summary>
        public static Activity LaunchMain(Assembly assembly)
        {
            var type = assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)System.Activator.CreateInstance(type);
            activity.PerformCreate(null);
            return activity;
        }
    }
}
