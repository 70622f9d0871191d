/*
 * Wraps registration data read from the JSON property result.
 */
using Newtonsoft.Json;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class RegistrationResult
    {
        [JsonProperty("result")]
        public RegistrationData RegistrationData { get; set; }
    }
}
