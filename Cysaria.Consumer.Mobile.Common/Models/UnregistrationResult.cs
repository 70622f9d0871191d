/*
 * Maps the "result" field of an unregistration reply to ReturnCode as a string.
 */
using Newtonsoft.Json;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class UnregistrationResult
    {
        [JsonProperty("result")]
        public string ReturnCode { get; set; }
    }
}
