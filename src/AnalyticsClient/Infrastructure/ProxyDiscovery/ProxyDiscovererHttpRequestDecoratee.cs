/*
 * Sends one POST to the configured HostToPing, optionally through a proxy, and reports whether any
 * response came back. A new HttpClient is built for each call and disposed afterwards. Any HTTP
 * status, including error codes, counts as success. Only an exception, such as a timeout after
 * PingerTimeoutMS or a failed connection, gives false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ClientProvider;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ProxyDiscovery
{
    /// <summary>
    /// A HTTPRequestDecoratee that sends a test request, through the given proxy if there is one, and returns whether the host was reachable.
    /// </summary>
    internal class ProxyDiscovererHttpRequestDecoratee : IHttpRequestDecoratee
    {
        private const string s_Component = Constants.ProxyDiscoverer;

        private Settings         m_Settings;
        private ProxySettings    m_Proxy;
        private ILogger          m_Logger;

        public ProxyDiscovererHttpRequestDecoratee(Settings settings, ProxySettings proxy, ILogger logger)
        {
            m_Settings = settings;
            m_Proxy = proxy;
            m_Logger = logger;
        }

        public bool SendHttpRequest()
        {
            return SendTestRequest(m_Proxy);
        }

        private  bool SendTestRequest(ProxySettings proxy)
        {
            HttpClient testClient;
            if (proxy != null)
            {
                // Only the presence of the <local> entry in the override list is used, and it
                // switches on bypassing the proxy for local addresses; the other entries are
                // ignored.
                bool bypassLocal = proxy.ProxyOverride.Contains("<local>");

                testClient = new HttpClient(new HttpClientHandler
                {
                    Proxy = new WebProxy(proxy.ProxyServer, bypassLocal),
                    UseProxy = true
                });
            }
            else
            {
                testClient = new HttpClient();
            }

            // A timeout shows up as an exception from SendAsync, so it is handled the same way as
            // an unreachable host; for example, 2000 gives a two-second limit.
            testClient.Timeout = TimeSpan.FromMilliseconds(m_Settings.PingerTimeoutMS);
            var pingMessage = new HttpRequestMessage(HttpMethod.Post, m_Settings.HostToPing);

            try
            {
                // The response is discarded: reaching the next line means the host replied,
                // whatever the status code was.
                _ = testClient.SendAsync(pingMessage).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                m_Logger.LogMessage(s_Component, Loglevel.Debug, $"Ping { proxy?.ProxyServer} did not work, { ex.Message + ex.StackTrace}");
                return false;
            }
            finally
            {
                testClient.Dispose();
            }

            m_Logger.LogMessage(s_Component, Loglevel.Debug, "Ping worked");
            return true;
        }
    }
}
