/*
 * Backs the camera screen. When the page appears, it requests camera and storage read permissions
 * and sets PermissionsGranted. If either permission is missing, it sets a message that names what
 * is missing. It also offers commands to open the app's settings or go back. IsBusy is raised
 * while the permission requests run. The page passed to the constructor supplies the navigation
 * stack that GoBack pops.
 */
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.ViewModels.Base;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Svg;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    public class CameraViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor sets this page once, and GoBack uses its navigation stack.
        /// </summary>
        private Page Parent { get; set; }
        private bool _permissionsGranted;
        /// <summary>
        /// Each OnAppearing run sets this. It is true only when both camera and storage count as
        /// granted.
        /// </summary>
        public bool PermissionsGranted
        {
            get
            {
                return _permissionsGranted;
            }
            set
            {
                SetProperty(ref _permissionsGranted, value);
            }
        }
        private string _permissionsRequestMessage;
        /// <summary>
        /// This is set only when at least one permission is missing. Runs that find both granted
        /// return before touching it.
        /// </summary>
        public string PermissionsRequestMessage
        {
            get
            {
                return _permissionsRequestMessage;
            }
            set
            {
                SetProperty(ref _permissionsRequestMessage, value);
            }
        }

        public CameraViewModel(Page parent)
        {
            Parent = parent;
        }
        // Commands

        public ICommand GoBackCommand
        {
            get {
                // Each read of the property builds a new Command around the same method.
                return new Command(GoBack);
            }
        }

        private async void GoBack()
        {
            await Parent.Navigation.PopAsync(true);
        }

        public ICommand OnAppearingCommand
        {
            get
            {
                return new Command(OnAppearing);
            }
        }

        /// <summary>
        /// Camera is requested first, then storage read, each awaited in turn. Example: on Android
        /// 13 with camera granted and storage denied, the storage flag is forced to true below.
        /// PermissionsGranted then becomes true and no message is set.
        /// </summary>
        private async void OnAppearing()
        {
            try
            {
                IsBusy = true;
                // Check to see if permissions are enabled
                var cameraStatus = await Permissions.RequestAsync<Permissions.Camera>();
                var storageStatus = await Permissions.RequestAsync<Permissions.StorageRead>();
                var hasCameraPermissions = cameraStatus == PermissionStatus.Granted;
                var hasStoragePermissions = storageStatus == PermissionStatus.Granted;
                // android version 13 and up requires media permissions, which is passed to storage read
                // check https://learn.microsoft.com/en-us/dotnet/api/xamarin.essentials.permissions.storageread?view=xamarin-essentials#remarks
                if (Device.RuntimePlatform == "Android" && DeviceInfo.Version.Major >= 13)
                {
                    // On these devices storage counts as granted whatever the request returned.
                    // Only the camera status decides the outcome, so the storage-only and combined
                    // messages cannot appear.
                    hasStoragePermissions = true;
                }

                PermissionsGranted = hasCameraPermissions && hasStoragePermissions;
                // if true then user already has permissions, no need to display anything else
                if (PermissionsGranted)
                {
                    return;
                }
                // set permissions request message if permissions have not been enabled
                // modify display depending on which permission is false
                if (!hasStoragePermissions && !hasCameraPermissions)
                {
                    PermissionsRequestMessage = "Sending a photo requires camera and storage permissions.";
                }
                else if (!hasStoragePermissions)
                {
                    PermissionsRequestMessage = "Sending a photo requires storage permissions.";
                }
                else if (!hasCameraPermissions)
                {
                    PermissionsRequestMessage = "Sending a photo required camera permissions.";
                }
            }
            catch (Exception ex)
            {
                // A failed request is logged, not shown to the user. PermissionsGranted and the
                // message keep whatever values they had when the failure happened.
                App.LogRuntimeData(LogLevel.Error, LogScope.Camera, "Could not request permissions.", ex);
            }
            finally
            {
                // This runs after success, after the early return and after a logged failure, so
                // the busy state never stays on.
                IsBusy = false;
            }
        }

        public ICommand AllowAccessCommand
        {
            get {
                return new Command(OpenSettings);
            }
        }

        /// <summary>
        /// Opens this app's page in the system settings. Nothing re-checks the permissions here, so
        /// the status changes only on the next OnAppearing run.
        /// </summary>
        private void OpenSettings()
        {
            AppInfo.ShowSettingsUI();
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
                // The two numbers give the rendered width and height of the back icon.
                return SvgImageSource.FromSvgResource("back-icon.svg", 10, 19);
            }
        }

        public ImageSource CameraIcon
        {
            get
            {   
                return SvgImageSource.FromSvgResource("blue-camera-icon.svg");
            }
        }

        public ImageSource ReloadIcon
        {
            get
            {
                return SvgImageSource.FromSvgResource("reload-icon.svg");
            }
        }

        public ImageSource LightBackIcon
        {
            get
            {
                return SvgImageSource.FromSvgResource("back-icon-light.svg", 10, 19);
            }
        }
    }
}
