using System;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Views;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Services
{
    /// <summary>
    /// Signs the user out from any page.
    /// </summary>
    public class NavigationService
    {
        private readonly ICysariaSsoService _cysariaSsoService;
        private readonly IConsumerWebService _consumerWebService;

        public NavigationService(ICysariaSsoService cysariaSsoService, IConsumerWebService consumerWebService)
        {
            _cysariaSsoService = cysariaSsoService;
            _consumerWebService = consumerWebService;
        }

        /// <summary>
        /// Uploads the runtime logs and unregisters the device while the token still works; a
        /// failure of either is logged and the sign-out goes on.
        /// </summary>
        public async Task SignOut()
        {
            try
            {
                await _consumerWebService.SendRuntimeLogs(App.AccessToken);
            }
            catch (Exception ex)
            {
                App.LogRuntimeData(LogLevel.Error, LogScope.Login, "SignOut: could not send runtime logs", ex);
            }

            try
            {
                await _consumerWebService.UnregisterAsync(App.AccessToken);
            }
            catch (Exception ex)
            {
                App.LogRuntimeData(LogLevel.Error, LogScope.Login, "SignOut: could not unregister device", ex);
            }

            await _cysariaSsoService.ClearAccessTokenAsync();
            App.AccessToken = null;

            Application.Current.MainPage = new LoginPage();
        }
    }
}
