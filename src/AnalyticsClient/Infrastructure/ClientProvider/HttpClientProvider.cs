/*
 * Builds HttpClient instances that either go through the proxy last given to InitProxySettings or
 * connect directly. Each call returns a new client, and the stored settings are exposed so request
 * factories can read them.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ClientProvider
{
    using System;
    using System.Net;
    using System.Net.Http;
    using GeneralClientReg.Registry;

    internal class HttpClientProvider : IHttpClientProvider
    {
        private ProxySettings m_ProxySettings;
        public ProxySettings ProxySettings
        {
            get
            {
                return m_ProxySettings;
            }
        }
        public HttpClient GetHttpClient()
        {
            // A direct client is returned before InitProxySettings has been called, or when the
            // stored settings have the proxy turned off.
            if (m_ProxySettings == null ||
                !m_ProxySettings.ProxyEnable)
            {
                return new HttpClient();
            }

            // local bypass setting
            bool bypassProxyOnLocal = m_ProxySettings.ProxyOverride.Contains("<local>");

            // Only the presence of the "<local>" token in ProxyOverride is checked; it controls
            // whether local addresses bypass the proxy.
            var handler = new HttpClientHandler()
            {
                Proxy = new WebProxy(m_ProxySettings.ProxyServer, bypassProxyOnLocal),
                UseProxy = true
            };

            return new HttpClient(handler);
        }

        public void InitProxySettings(ProxySettings proxy)
        {
            m_ProxySettings = proxy;
        }
    }
}
