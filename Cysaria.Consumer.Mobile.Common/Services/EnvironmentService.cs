/*
 * Caches the environment configuration in memory, refetching it from the consumer web service when
 * none is held or the last fetch is more than an hour old.
 */
using System;
using System.Threading.Tasks;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services.Base;

namespace Cysaria.Consumer.Mobile.Common.Services
{
    public class EnvironmentService : BaseService, IEnvironmentService
    {
        private readonly IConsumerWebService _consumerWebService;

        private EnvironmentConfiguration EnvironmentConfiguration { get; set; }
        private DateTime LastEnvironmentConfigurationFetch { get; set; }

        public EnvironmentService(IConsumerWebService consumerWebService)
        {
            _consumerWebService = consumerWebService;
        }

        public async Task<EnvironmentConfiguration> GetEnvironmentConfiguration(string accessToken)
        {
            if (CanGetEnvironment())
            {
                // If the fetch throws, the previous configuration and fetch time stay as they
                // were.
                EnvironmentConfiguration = await _consumerWebService.GetEnvironmentConfigurationAsync(accessToken);
                // Local time is used both to stamp and to compare: fetched at 10:00, a call at
                // exactly 11:00 reuses the cache, and one at 11:01 refetches.
                LastEnvironmentConfigurationFetch = DateTime.Now;
            }
            return EnvironmentConfiguration;
        }

        private bool CanGetEnvironment()
        {
            if (EnvironmentConfiguration == null)
            {
                return true;
            }
            return (DateTime.Now - LastEnvironmentConfigurationFetch).TotalHours > 1;
        }
    }
}
