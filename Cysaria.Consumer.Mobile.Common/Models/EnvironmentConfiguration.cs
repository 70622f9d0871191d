/*
 * Holds server-supplied app settings, fetched and cached by EnvironmentService.
 */
using System.Collections.Generic;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class EnvironmentConfiguration
    {
        public int MinSupportedMobileVersion { get; set; }
        public string InteleMessageWebUrl { get; set; }
        public string CognitiveServiceUrl { get; set; }
        public string CognitiveServiceApiKey { get; set; }
        public bool InteleVisitEnabled { get; set; }
        /// <summary>
        /// Starts as an empty list, so the blank instance returned offline has no null list.
        /// </summary>
        public List<string> MobileRefreshRoutes { get; set; } = new List<string>();
    }
}
