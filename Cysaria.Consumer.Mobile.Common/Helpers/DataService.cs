/*
 * Sends the API clients' HTTP requests, creating a new ApiHttpClient for each call. When a
 * response has status 400, any exception becomes BadRequestException; every other exception is
 * rethrown as it is. GetDataAsync issues a GET and unwraps a top-level "result" property before
 * deserializing. SendDataGetResponseAsync posts and deserializes the whole body. SendDataAsync
 * posts and ignores the body.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Cysaria.Consumer.Mobile.Common.Exceptions;
using Cysaria.Consumer.Mobile.Common.Models;
using Xamarin.CommunityToolkit.Helpers;

namespace Cysaria.Consumer.Mobile.Common.Helpers
{
    public class DataService
    {
        public static async Task<T> GetDataAsync<T>(Uri uri, string token = null)
        {
            HttpResponseMessage response = null;
            string content;

            // The client is created and disposed for each call. The using block closes before
            // parsing, so a deserialization error is never mapped to BadRequestException.
            using (var client = new ApiHttpClient())
            {
                try
                {
                    var request = client.GetHttpRequestMessage(uri, HttpMethod.Get, null, token);

                    response = await client.SendAsync(request).ConfigureAwait(false);
                    response.EnsureSuccessStatusCode();

                    content = await response.Content.ReadAsStringAsync();
                }
                catch (Exception)
                {
                    // response is still null when SendAsync itself throws, for example on a
                    // network failure, and ?. then keeps the original exception. Only a 400 that
                    // EnsureSuccessStatusCode rejected is replaced, and the replacement carries no
                    // inner exception.
                    if (response?.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        throw new BadRequestException();
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            // Unwraps an envelope: {"result":{"isEligible":true}} is reduced to
            // {"isEligible":true}. A missing result, or a JSON null result (which ToString turns
            // into an empty string), leaves the whole body in place. JObject.Parse throws on a
            // body that is not a JSON object, such as an array.
            var resultContentObject = JObject.Parse(content).Property("result")?.Value.ToString();
            if (!string.IsNullOrEmpty(resultContentObject))
            {
                content = resultContentObject;
            }

            return JsonConvert.DeserializeObject<T>(content);
        }

        /// <summary>
        /// Posts the content and deserializes the entire body. Callers whose payload sits under
        /// "result" therefore need a wrapper type or a member mapped to "result".
        /// </summary>
        public static async Task<T> SendDataGetResponseAsync<T>(Uri uri, StringContent stringContent, string token = null)
        {
            HttpResponseMessage response = null;
            string content;

            using (var client = new ApiHttpClient())
            {
                try
                {
                    var request = client.GetHttpRequestMessage(uri, HttpMethod.Post, stringContent, token);

                    response = await client.SendAsync(request).ConfigureAwait(false);
                    response.EnsureSuccessStatusCode();

                    content = await response.Content.ReadAsStringAsync();
                }
                catch (Exception)
                {
                    if (response?.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        throw new BadRequestException();
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            return JsonConvert.DeserializeObject<T>(content);
        }

        /// <summary>
        /// Posts and checks only the status; the response body is never read.
        /// </summary>
        public static async Task SendDataAsync(Uri uri, StringContent stringContent, string token = null)
        {
            HttpResponseMessage response = null;

            using (var client = new ApiHttpClient())
            {
                try
                {
                    var request = client.GetHttpRequestMessage(uri, HttpMethod.Post, stringContent, token);

                    response = await client.SendAsync(request).ConfigureAwait(false);
                    response.EnsureSuccessStatusCode();
                }
                catch (Exception)
                {
                    if (response?.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        throw new BadRequestException();
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }
    }
}
