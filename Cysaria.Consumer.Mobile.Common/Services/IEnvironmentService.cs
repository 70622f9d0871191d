/*
 * Fetches an EnvironmentConfiguration with an access token; SplashViewModel compares its
 * MinSupportedMobileVersion with the app version.
 */
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public interface IEnvironmentService
    {
        Task<EnvironmentConfiguration> GetEnvironmentConfiguration(string accessToken);
    }
}
