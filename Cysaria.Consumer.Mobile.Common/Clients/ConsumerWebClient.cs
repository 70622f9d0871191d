/*
 * Wraps the consumer web app's REST endpoints. Each public method logs a verbose entry, builds a
 * Uri from ServiceSettings.WebAppUrl plus an /api path, and passes the access token and any JSON
 * body to the static DataService helper. Writes post through SendDataGetResponseAsync or
 * SendDataAsync, which do not unwrap the body. Reads use GetDataAsync, which first unwraps a
 * top-level "result" property. The private classes at the bottom shape request bodies or absorb
 * that difference. Every method logs a failure at Error level and rethrows the same exception, so
 * callers still see BadRequestException or HTTP errors from DataService.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Cysaria.Consumer.Mobile.Common.Clients.Base;
using Cysaria.Consumer.Mobile.Common.Helpers;
using Cysaria.Consumer.Mobile.Common.Models;

namespace Cysaria.Consumer.Mobile.Common.Clients
{
    public class ConsumerWebClient : BaseClient, IConsumerWebClient
    {
        /// <summary>
        /// Serializes the id and platform into the private RegistrationContent shape and posts it.
        /// The whole response body is deserialized straight into RegistrationResult, with no
        /// "result" unwrapping.
        /// </summary>
        public async Task<RegistrationResult> RegisterDeviceAsync(string deviceId, string platform, string accessToken)
        {
            try
            {
                Logger.Insert(LogLevel.Verbose, LogScope.ConsumerWebClient, "RegisterDeviceAsync");

                var registrationContent = new RegistrationContent()
                {
                    DeviceId = deviceId,
                    Platform = platform
                };

                var requestContent = new StringContent(JsonConvert.SerializeObject(registrationContent), Encoding.UTF8, "application/json");

                return await DataService.SendDataGetResponseAsync<RegistrationResult>(new Uri($"{ServiceSettings.WebAppUrl}/api/RegisterDevice"), requestContent, accessToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The device id and platform go into the error log so a failed registration can be
                // matched to its inputs. The bare throw keeps the original stack trace.
                Logger.Insert(LogLevel.Error, LogScope.ConsumerWebClient, $"Could not register device. DeviceId: {deviceId} Platform: {platform}", exception: ex);
                throw;
            }
        }

        public async Task<UnreadMessages> NumberOfUnreadMessagesAsync(string accessToken)
        {
            try
            {
                Logger.Insert(LogLevel.Verbose, LogScope.ConsumerWebClient, "NumberOfUnreadMessagesAsync");

                // Sent as a POST with null content, so no body goes out. Because this path
                // deserializes the whole response, UnreadMessages maps its Count to the top-level
                // "result" property.
                return await DataService.SendDataGetResponseAsync<UnreadMessages>(new Uri($"{ServiceSettings.WebAppUrl}/api/UnreadMessages"), null, accessToken);
            }
            catch (Exception ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.ConsumerWebClient, $"Could not get number of unread messages.", exception: ex);
                throw;
            }
        }

        public async Task UnregisterDeviceAsync(RegistrationData registrationData, string accessToken)
        {
            try
            {
                Logger.Insert(LogLevel.Verbose, LogScope.ConsumerWebClient, "UnregisterDeviceAsync");

                // The caller's RegistrationData object is serialized as it is, so its shape
                // decides the JSON the server receives.
                var requestContent = new StringContent(JsonConvert.SerializeObject(registrationData), Encoding.UTF8, "application/json");

                // The parsed UnregistrationResult is discarded. Only a failed status surfaces, as
                // an exception.
                await DataService.SendDataGetResponseAsync<UnregistrationResult>(new Uri($"{ServiceSettings.WebAppUrl}/api/UnregisterDevice"), requestContent, accessToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.ConsumerWebClient, $"Could not unregister device.", exception: ex);
                throw;
            }
        }

        public async Task SendRuntimeLogsAsync(List<RuntimeLog> logs, string accessToken)
        {
            try
            {
                Logger.Insert(LogLevel.Verbose, LogScope.ConsumerWebClient, "SendRuntimeLogsAsync");

                // Wrapping the list sends a JSON object with a Logs property rather than a bare
                // array.
                var logContainer = new LogContainer()
                {
                    Logs = logs
                };

                var requestContent = new StringContent(JsonConvert.SerializeObject(logContainer), Encoding.UTF8, "application/json");

                // SendDataAsync only checks the status code; no response body is read here.
                await DataService.SendDataAsync(new Uri($"{ServiceSettings.WebAppUrl}/api/Log"), requestContent, accessToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.ConsumerWebClient, $"Could not send runtime logs.", exception: ex);
                throw;
            }
        }

        public async Task<EnvironmentConfiguration> GetEnvironmentConfigurationAsync(string accessToken)
        {
            try
            {
                Logger.Insert(LogLevel.Verbose, LogScope.ConsumerWebClient, "GetEnvironmentConfigurationAsync");

                // GetDataAsync unwraps a top-level "result" property when one is present, so
                // EnvironmentConfiguration is read from the inner value rather than from the
                // envelope.
                return await DataService.GetDataAsync<EnvironmentConfiguration>(new Uri($"{ServiceSettings.WebAppUrl}/api/EnvironmentConfiguration"), accessToken);
            }
            catch (Exception ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.ConsumerWebClient, $"Could not GetEnvironmentConfigurationAsync.", exception: ex);
                throw;
            }
        }

        public async Task<PhotoEvaluationResponse> SendPhotoEvaluationAsync(SendPhotoEvaluationRequest sendPhotoEvaluationRequest, string accessToken)
        {
            try
            {
                Logger.Insert(LogLevel.Verbose, LogScope.ConsumerWebClient, "SendPhotoEvaluationAsync");

                var requestContent = new StringContent(JsonConvert.SerializeObject(sendPhotoEvaluationRequest), Encoding.UTF8, "application/json");

                // SendDataGetResponseAsync does not unwrap "result", so DetailResponse<T> models
                // the envelope and its Result carries the evaluation. ResultType is deserialized
                // but not used here.
                var responseResult = await DataService.SendDataGetResponseAsync<DetailResponse<PhotoEvaluationResponse>>(new Uri($"{ServiceSettings.WebAppUrl}/api/SendPhotoEvaluation"), requestContent, accessToken).ConfigureAwait(false);

                // responseResult is null only for a JSON null or empty body. In that case this
                // line throws NullReferenceException, which the catch below logs and rethrows.
                return responseResult.Result;
            }
            catch (Exception ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.ConsumerWebClient, $"Could not SendPhotoEvaluationAsync.", exception: ex);
                throw;
            }
        }

        public async Task<VideoVisitationEligibilityResponse> GetVideoVisitationEligibilityAsync(string accessToken)
        {
            try
            {
                Logger.Insert(LogLevel.Verbose, LogScope.ConsumerWebClient, "GetVideoVisitationEligibilityAsync");

                return await DataService.GetDataAsync<VideoVisitationEligibilityResponse>(new Uri($"{ServiceSettings.WebAppUrl}/api/VideoVisitationEligibility"), accessToken);
            }
            catch (Exception ex)
            {
                Logger.Insert(LogLevel.Error, LogScope.ConsumerWebClient, $"Could not GetVideoVisitationEligibilityAsync.", exception: ex);
                throw;
            }
        }

        public async Task<CysaRiaUser> GetCysaRiaUserAsync(string accessToken)
        {
            try
            {
                // Logger is accessed with ?. in this method, so a null Logger is skipped instead
                // of throwing NullReferenceException.
                Logger?.Insert(LogLevel.Verbose, LogScope.ConsumerWebClient, "GetCysaRiaUserAsync");

                return await DataService.GetDataAsync<CysaRiaUser>(new Uri($"{ServiceSettings.WebAppUrl}/api/CysaRiaUser"), accessToken);
            }
            catch (Exception ex)
            {
                Logger?.Insert(LogLevel.Error, LogScope.ConsumerWebClient, $"Could not GetCysaRiaUserAsync.", exception: ex);
                throw;
            }
        }

        #region private classes

        /// <summary>
        /// Request body shape for RegisterDeviceAsync.
        /// </summary>
        private class RegistrationContent
        {
            public string DeviceId { get; set; }
            public string Platform { get; set; }
        }

        /// <summary>
        /// Request body shape for SendRuntimeLogsAsync.
        /// </summary>
        private class LogContainer
        {
            public List<RuntimeLog> Logs { get; set; }
        }

        /// <summary>
        /// Envelope for a posted response that DataService passes through whole. T is the type of
        /// the payload under the result field.
        /// </summary>
        private class DetailResponse<T>
        {
            public string ResultType { get; set; }
            public T Result { get; set; }
        }
        #endregion
    }
}
