/*
 * An HttpClient subclass that stamps every request with a User-Agent describing the device, and
 * builds request messages with an optional body and bearer token.
 */
using System;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;

namespace Cysaria.Consumer.Mobile.Common.Models
{
    public class ApiHttpClient : HttpClient
    {
        public ApiHttpClient()
        {
            // Builds, e.g., CysaRiaConnect/<app version> (<platform> <idiom> <model> <OS
            // version>), appending the device type only for a virtual device such as an emulator.
            var userAgent = $"CysaRiaConnect/{VersionTracking.CurrentVersion} ({DeviceInfo.Platform} {DeviceInfo.Idiom} {DeviceInfo.Model} {DeviceInfo.VersionString}{(DeviceInfo.DeviceType == DeviceType.Virtual ? $" {DeviceInfo.DeviceType}" : String.Empty)})";
            DefaultRequestHeaders.Add("User-Agent", userAgent);
        }

        /// <summary>
        /// Sets Content and Authorization only when they are supplied; the caller sends the
        /// returned message and owns it.
        /// </summary>
        public HttpRequestMessage GetHttpRequestMessage(Uri uri, HttpMethod method, StringContent stringContent, string token = null)
        {
            var httpRequestMessage = new HttpRequestMessage
            {
                RequestUri = uri,
                Method = method
            };

            if (stringContent != null)
            {
                httpRequestMessage.Content = stringContent;
            }

            if (token != null)
            {
                // HttpRequestHeader.Authorization.ToString() yields the header name Authorization;
                // a null token sends no such header.
                httpRequestMessage.Headers.Add(HttpRequestHeader.Authorization.ToString(), $"Bearer {token}");
            }
            return httpRequestMessage;
        }
    }
}
