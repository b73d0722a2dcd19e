/*
 * Posts a batch of target-application events as one JSON document to the queue path from the cloud
 * settings, with a token in the Authorization header. The cloud settings are fetched from the
 * provider on the first token request and kept. The token is created once and then reused for
 * every later send. SendData reports the outcome as a bool: a non-success status or any exception
 * gives false, and exceptions are logged as warnings.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ClientProvider;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.DataSource;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender
{
    /// <summary>
    /// The send task encapsulates the token generation + data transmission to the connection point
    /// In case of a failure, this task does not know what to do and forwards it's result to the DataSender parent-component
    /// </summary>
    internal class AzureDataSender : PublicApi.DataSender.IDataSender
    {
        private const string s_Component = Constants.DataSenderComponent;

        private IHttpClientProvider     m_ClientProvider;
        private ITokenGenerator         m_TokenGenerator;
        private CloudSettings           m_CloudSettings;
        private CloudSettingsProvider   m_CloudSettingsProvider;
        /// <summary>
        /// Set on the first SendData call and never cleared here, so the same token goes on every
        /// later request.
        /// </summary>
        private string                  m_SecurityToken;
        private ILogger                 m_Logger;

        public AzureDataSender(IHttpClientProvider clientProvider, ITokenGenerator tokenGenerator, CloudSettingsProvider cloudSettingsProvider, ILogger logger)
        {
            m_ClientProvider = clientProvider;
            m_TokenGenerator = tokenGenerator;
            m_CloudSettingsProvider = cloudSettingsProvider;
            m_Logger = logger;
        }

        /// <summary>
        /// Loads the cloud settings lazily and caches them, so SendData can read QueuePath only
        /// after this has run at least once.
        /// </summary>
        private string AcquireToken()
        {
            if (m_CloudSettings == null)
            {
                m_CloudSettings = m_CloudSettingsProvider.ProvideSettings();
            }

            return m_TokenGenerator.CreateToken(m_CloudSettings);
        }

        public async Task<bool> SendData(IList<TargetApplicationEventDto> eventBatch)
        {
            // Token acquisition has to come before the request is built because it is also what
            // fills m_CloudSettings, and the request URL below reads QueuePath from it.
            if (string.IsNullOrEmpty(m_SecurityToken))
            {
                m_SecurityToken = AcquireToken();
            }

            var message = new HttpRequestMessage(HttpMethod.Post, m_CloudSettings.QueuePath);
            message.Content = AssembleJsonContent(eventBatch);
            message.Headers.Add("Authorization", m_SecurityToken);
            var client = m_ClientProvider.GetHttpClient();

            try
            {
                var result = await client.SendAsync(message);

                if (!result.IsSuccessStatusCode)
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                m_Logger.LogMessage(s_Component, Loglevel.Warning, "AzureDataSender:" + ex.Message);
                return false;
            }
            finally
            {
                // The client from the provider is disposed after every send, on success and on
                // failure, so each send relies on GetHttpClient handing out a usable client again.
                client.Dispose();
            }

            return true;
        }


        private HttpContent AssembleJsonContent(IList<TargetApplicationEventDto> eventBatch)
        {
            // Wraps the batch as an object with "timeStamp" and "data" keys; the timestamp is
            // taken at send time in UTC, in the round-trip "o" format.
            var json = JsonConvert.SerializeObject(new Dictionary<string, object>()
            {
                {"timeStamp", System.DateTime.UtcNow.ToString("o") },
                {"data", eventBatch }
            });

            return new StringContent(json, System.Text.Encoding.UTF8, "application/json");
        }
    }
}
