using Cysaria.Consumer.Mobile.Common;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.ViewModels.Base;
using Cysaria.Consumer.Mobile.Views;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    /// <summary>
    /// Start-up: a stored token goes through the same version gate and unread count as sign-in
    /// and on to the main tabs; without one the sign-in page shows.
    /// </summary>
    public class SplashViewModel : ViewModelBase
    {
        public ICommand OnLoadCommand => new Command(async () => await ExecuteOnLoad());

        private async Task ExecuteOnLoad()
        {
            try
            {
                // Refreshed first when the stored token has expired.
                App.AccessToken = await CysariaSsoService.GetAccessTokenAsync();

                EnvironmentConfiguration environmentConfiguration = await EnvironmentService.GetEnvironmentConfiguration(App.AccessToken);

                if (environmentConfiguration.MinSupportedMobileVersion > Constants.AppVersion)
                {
                    Application.Current.MainPage = new UpdateRequiredPage();
                    return;
                }

                UnreadMessages unreadMessages = await ConsumerWebService.UnreadMessagesAsync(App.AccessToken);

                DeviceService.UpdateNativeBadge(unreadMessages.Count);

                Application.Current.MainPage = new CustomNavigationPage(new CustomTabbedPage(unreadMessages));
            }
            catch (Exception ex)
            {
                // No stored token lands here too.
                App.LogRuntimeData(LogLevel.Trace, LogScope.Login, "ExecuteOnLoad: no usable stored token", ex);
                Application.Current.MainPage = new LoginPage();
            }
        }

        public ImageSource CysaRiaLogo
        {
            get
            {
                return ImageSource.FromResource("Cysaria.Consumer.Mobile.Images.cysaria-logo.png", typeof(App));
            }
        }
    }
}
