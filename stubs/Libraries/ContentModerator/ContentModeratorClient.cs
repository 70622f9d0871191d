// Stand-in for Microsoft.Azure.CognitiveServices.ContentModerator, which no package serves here:
// it posts the image to the moderation server at Endpoint with the key in a header and reads
// back its evaluation.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Azure.CognitiveServices.ContentModerator.Models;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace Microsoft.Azure.CognitiveServices.ContentModerator
{
    public class ApiKeyServiceClientCredentials : ServiceClientCredentials
    {
        private readonly string _subscriptionKey;

        public ApiKeyServiceClientCredentials(string subscriptionKey)
        {
            _subscriptionKey = subscriptionKey;
        }

        public override Task ProcessHttpRequestAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Add("Ocp-Apim-Subscription-Key", _subscriptionKey);
            return Task.CompletedTask;
        }
    }

    public class ContentModeratorClient
    {
        private readonly HttpClient _httpClient = new HttpClient();

        public ContentModeratorClient(ServiceClientCredentials credentials)
        {
            Credentials = credentials;
            ImageModeration = new ImageModeration(this);
        }

        public string Endpoint { get; set; }
        public ServiceClientCredentials Credentials { get; }
        public ImageModeration ImageModeration { get; }

        internal async Task<HttpOperationResponse<T>> PostAsync<T>(string path, Stream body, CancellationToken cancellationToken)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, Endpoint.TrimEnd('/') + path)
            {
                Content = new StreamContent(body)
            };
            request.Content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
            await Credentials.ProcessHttpRequestAsync(request, cancellationToken).ConfigureAwait(false);
            var response = await _httpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpOperationException($"Operation returned an invalid status code '{response.StatusCode}'")
                {
                    Request = new HttpRequestMessageWrapper(request, null),
                    Response = new HttpResponseMessageWrapper(response, content)
                };
            }
            return new HttpOperationResponse<T>
            {
                Request = request,
                Response = response,
                Body = JsonConvert.DeserializeObject<T>(content)
            };
        }
    }

    public class ImageModeration
    {
        private readonly ContentModeratorClient _client;

        internal ImageModeration(ContentModeratorClient client)
        {
            _client = client;
        }

        public Task<HttpOperationResponse<Evaluate>> EvaluateFileInputWithHttpMessagesAsync(Stream imageStream, bool? cacheImage = null, CancellationToken cancellationToken = default)
        {
            // cacheImage is ignored here; the library sends it as the CacheImage query parameter.
            return _client.PostAsync<Evaluate>("/contentmoderator/moderate/v1.0/ProcessImage/Evaluate", imageStream, cancellationToken);
        }
    }
}

namespace Microsoft.Azure.CognitiveServices.ContentModerator.Models
{
    /// <summary>
    /// Holds only the two flags; the library's Evaluate also carries the classification scores and
    /// other fields of the answer.
    /// </summary>
    public class Evaluate
    {
        public bool? IsImageAdultClassified { get; set; }
        public bool? IsImageRacyClassified { get; set; }
    }
}
