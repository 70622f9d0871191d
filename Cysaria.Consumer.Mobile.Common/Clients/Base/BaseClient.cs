/*
 * Gives every API client a Logger. The Logger is fetched from the Xamarin.Forms DependencyService
 * when the derived client is constructed.
 */
using Cysaria.Consumer.Mobile.Common.Helpers;
using Cysaria.Consumer.Mobile.Common.Services;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Common.Clients.Base
{
    public class BaseClient
    {
        protected readonly ILogger Logger;

        protected BaseClient()
        {
            Logger = DependencyService.Get<ILogger>();
        }
    }
}
