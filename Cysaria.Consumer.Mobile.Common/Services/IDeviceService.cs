using System.Threading.Tasks;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    /// <summary>
    /// Device calls each platform implements and registers with DependencyService.
    /// </summary>
    public interface IDeviceService
    {
        Task<string> DeviceIdAsync();
        /// <summary>
        /// The push platform name sent when registering the device, one of Platforms.
        /// </summary>
        string Platform();
        void UpdateNativeBadge(int count);
        void OpenNativeAppSettings();
    }
}
