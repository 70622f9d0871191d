// Stand-in for Xamarin.Essentials' device layer (DeviceInfo, VersionTracking, AppInfo): the served
// netstandard build throws on every device call, so the app compiles against these plain answers.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }

    public static class DeviceInfo
    {
        public static string Platform { get; set; } = "Android";
        public static string Idiom { get; set; } = "Phone";
        public static string Model { get; set; } = "Stand-in";
        public static string VersionString => Version.ToString();
        public static Version Version { get; set; } = new Version(13, 0);
        public static DeviceType DeviceType { get; set; } = DeviceType.Virtual;
    }

    public static class VersionTracking
    {
        public static string CurrentVersion => AppInfo.VersionString;

        public static void Track()
        {
        }
    }

    public static class AppInfo
    {
        public static string Name { get; set; } = "CysaRia Connect";
        public static string PackageName { get; set; } = "com.cysaria.consumer.mobile";
        public static Version Version { get; set; } = new Version(4, 0);
        public static string VersionString => Version.ToString();

        /// <summary>
        /// How often the app opened its settings page.
        /// </summary>
        public static int SettingsOpened { get; set; }

        public static void ShowSettingsUI()
        {
            SettingsOpened++;
            Console.WriteLine("[device] app settings opened");
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        /// <summary>
        /// Every address the app opened in the browser, in order.
        /// </summary>
        public static List<string> Opened { get; } = new List<string>();

        public static System.Threading.Tasks.Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            lock (Opened)
            {
                Opened.Add(uri);
            }
            Console.WriteLine($"[device] browser opened at {uri}");
            return System.Threading.Tasks.Task.FromResult(true);
        }
    }
}
