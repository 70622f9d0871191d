/*
 * Unread message count, filled from the "result" property of the response body; the type derives
 * from MvvmHelpers ObservableObject.
 */
using MvvmHelpers;
using Newtonsoft.Json;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class UnreadMessages : ObservableObject
    {
        [JsonProperty("result")]
        public int Count { get; set; }

        public UnreadMessages(int count)
        {
            Count = count;
        }
    }
}
