/*
 * Controls the video visitation scheduler's web view and the device permissions it needs. Online,
 * SetSource loads a scheduler URL carrying the access token, UI language, a fixed context value
 * and the local time zone name. Offline, it shows an inline placeholder page, and ClearSource
 * blanks the view. AskForPermissions checks microphone, then camera, and offers to open settings
 * if either is denied. The tab bar view model calls SetSource after a token change and runs
 * AskForPermissions when this tab is shown.
 */
using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Models;
using Cysaria.Consumer.Mobile.ViewModels.Base;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Svg;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    public class InteleVisitSchedulerViewModel : ViewModelBase
    {
        public HybridWebView InteleVisitSchedulerWebView { get; set; }

        /// <summary>
        /// The source is set here, so the scheduler starts loading as soon as the view model is
        /// created.
        /// </summary>
        public InteleVisitSchedulerViewModel(HybridWebView inteleVisitSchedulerWebView)
        {
            InteleVisitSchedulerWebView = inteleVisitSchedulerWebView;
            SetSource();
        }

        public void SetSource()
        {
            // With no web view attached, nothing is set.
            if (InteleVisitSchedulerWebView == null)
            {
                return;
            }

            if (GeneralSettings.Offline)
            {
                HtmlWebViewSource html = new HtmlWebViewSource();
                html.Html = @"
            <html><body>
            <h1>Video Visitation</h1>
            <p>Offline Page</p>
            </body></html> ";
                InteleVisitSchedulerWebView.Source = html;
            }
            else
            {
                // The local zone's display name is passed, URL encoded, as the timezone value.
                var timeZone = TimeZoneInfo.Local;

                var uri = new Uri(
                    $"https://scheduler.example/Customer/connect?access_token={App.AccessToken}&locale={CultureInfo.CurrentUICulture.TwoLetterISOLanguageName}&context=consumerApp&timezone={Uri.EscapeDataString(timeZone.DisplayName)}");
                InteleVisitSchedulerWebView.Uri = uri;
            }
        }

        public ICommand ReloadCommand
        {
            get
            {
                return new Command(Reload);
            }
        }

        public void Reload()
        {
            InteleVisitSchedulerWebView.Reload();
        }

        /// <summary>
        /// Points the view at about:blank. This drops the loaded scheduler page but keeps the web
        /// view itself.
        /// </summary>
        public void ClearSource()
        {
            if (InteleVisitSchedulerWebView == null)
            {
                return;
            }

            InteleVisitSchedulerWebView.Uri = new Uri("about:blank");
        }

        public void HandleOnSleep()
        {
        
        }

        public void HandleOnResume()
        {
          
        }

        public ICommand GoBackCommand
        {
            get
            {
                return new Command(GoBack);
            }
        }

        /// <summary>
        /// Steps back only when the web view has history. Otherwise the command does nothing.
        /// </summary>
        private void GoBack()
        {
            if (InteleVisitSchedulerWebView.CanGoBack)
            {
                InteleVisitSchedulerWebView.GoBack();
            }
        }

        public ICommand AskForPermissions
        {
            get
            {
                // Each read builds a new Command. Execute starts the async check and returns
                // before it completes.
                return new Command(async () => await AskForPermissionsAsync());
            }
        }

        private async Task AskForPermissionsAsync()
        {
            try
            {
                // Microphone is checked and requested before camera. Each call is awaited, so the
                // two prompts never overlap.
                PermissionStatus microphoneAllowed = await CheckAndRequestPermissionAsync(new Permissions.Microphone());
                PermissionStatus cameraAllowed = await CheckAndRequestPermissionAsync(new Permissions.Camera());

                // Only Denied opens the alert; any other status ends the method silently. Example:
                // microphone Granted and camera Denied still shows the alert.
                if (microphoneAllowed == PermissionStatus.Denied || cameraAllowed == PermissionStatus.Denied)
                {
                   var goToSettings = await Application.Current.MainPage.DisplayAlert("Warning", "Video Visitation requires microphone and camera permissions. Please enable them in settings.", "Open Settings", "Close");

                    // DisplayAlert returns true for the accept button, "Open Settings". "Close"
                    // returns false and nothing more happens.
                    if (goToSettings)
                    {
                        DeviceService.OpenNativeAppSettings();
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown: the command that called this method runs
                // it without awaiting, so nothing above would catch it.
                App.LogRuntimeData(LogLevel.Error, LogScope.VideoVisit, "AskForPermissionsAsync", ex);
            }
            
        }

        public ImageSource CysaRiaLogo
        {
            get
            {
                return SvgImageSource.FromSvgResource("cysaria-logo.svg");
            }
        }

        public ImageSource BackIcon
        {
            get
            {
                // Width 10 and height 19 set the rendered size of the back icon.
                return SvgImageSource.FromSvgResource("back-icon.svg", 10, 19);
            }
        }
    }
}
