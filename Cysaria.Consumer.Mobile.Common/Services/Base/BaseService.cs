/*
 * Gives each service a logger, resolved from the Xamarin.Forms DependencyService when the service
 * is constructed.
 */
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.Common.Services.Base
{
    public class BaseService
    {
        protected readonly ILogger Logger;

        protected BaseService()
        {
            Logger = DependencyService.Get<ILogger>();
        }
    }
}
