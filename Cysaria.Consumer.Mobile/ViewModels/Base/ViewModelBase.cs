using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Services;
using MvvmHelpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.ViewModels.Base
{
    /// <summary>
    /// Gives every view model the services App registers, and DeviceService, which the platform
    /// registers.
    /// </summary>
    public class ViewModelBase : BaseViewModel
    {
        protected ICysariaSsoService CysariaSsoService => DependencyService.Get<ICysariaSsoService>();

        protected IConsumerWebService ConsumerWebService => DependencyService.Get<IConsumerWebService>();

        protected IEnvironmentService EnvironmentService => DependencyService.Get<IEnvironmentService>();

        protected IContentModerationService ContentModerationService => DependencyService.Get<IContentModerationService>();

        protected NavigationService NavigationService => DependencyService.Get<NavigationService>();

        protected ViewModelLocator ViewModelLocator => DependencyService.Get<ViewModelLocator>();

        protected IDeviceService DeviceService => DependencyService.Get<IDeviceService>();

        /// <summary>
        /// Asks for the permission only when it is not granted yet, and returns its status.
        /// </summary>
        protected async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission) where T : Permissions.BasePermission
        {
            var status = await permission.CheckStatusAsync();
            if (status != PermissionStatus.Granted)
            {
                status = await permission.RequestAsync();
            }
            return status;
        }
    }
}
