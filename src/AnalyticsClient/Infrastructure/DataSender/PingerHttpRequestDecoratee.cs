/*
 * Builds the connectivity probe used by Pinger. The factory ignores its bool argument and creates
 * a decoratee that sends an HTTP OPTIONS request to the configured host, wrapped in the
 * impersonation decorator with the provider's proxy settings. The probe blocks, uses
 * PingerTimeoutMS as the client timeout and reports success only for status 200; timeouts and
 * network errors surface as exceptions, which Pinger treats as no response.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ClientProvider;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using System;
using System.Net;
using System.Net.Http;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender
{
    internal class PingerHttpRequestDecorateeFactory : HttpRequestDecorateeFactoryBase<bool>
    {
        public PingerHttpRequestDecorateeFactory(Settings settings, IHttpClientProvider clientProvider, ILogger logger) : base(clientProvider)
        {
            m_ClientProvider = clientProvider;
            m_Settings = settings;
            m_Logger = logger;
        }

        /// <summary>
        /// The argument only satisfies the generic factory signature and is not used.
        /// </summary>
        protected override IHttpRequestDecoratee GetDecoratee(bool argument)
        {
            return new PingerHttpRequestDecoratee(m_ClientProvider, m_Settings);
        }

        protected override IHttpRequestDecoratee GetDecorator(IHttpRequestDecoratee decoratee)
        {
            return new HttpRequestImpersonationDecorator(decoratee, m_ClientProvider.ProxySettings, m_Logger);
        }

        private IHttpClientProvider m_ClientProvider;
        private Settings m_Settings;

        private ILogger m_Logger;
    }

    internal class PingerHttpRequestDecoratee : IHttpRequestDecoratee
    {
        public PingerHttpRequestDecoratee(IHttpClientProvider provider, Util.Settings settings)
        {
            m_ClientProvider = provider;
            m_Settings = settings;
        }

        public bool SendHttpRequest()
        {
            var options = new HttpRequestMessage(HttpMethod.Options, m_Settings.HostToPing);

            // A client is obtained and disposed for each probe.
            using (var client = m_ClientProvider.GetHttpClient())
            {
                // When this timeout is exceeded, HttpClient throws TaskCanceledException, and the
                // exception propagates to the caller.
                client.Timeout = TimeSpan.FromMilliseconds(m_Settings.PingerTimeoutMS);
                var responseOptions = client.SendAsync(options).ConfigureAwait(false).GetAwaiter().GetResult();
                // Any other status, such as 204 or 405, returns false rather than throwing.
                return responseOptions.StatusCode == HttpStatusCode.OK;
            }
        }

        private IHttpClientProvider m_ClientProvider;
        private Settings m_Settings;
    }
}
