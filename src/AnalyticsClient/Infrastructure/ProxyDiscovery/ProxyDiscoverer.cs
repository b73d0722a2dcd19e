/*
 * Tests reachability of the configured host with and without proxies by sending the test request.
 * NeedsToUseProxy sends it without any proxy and returns true when that fails. FindWorkingProxy
 * tries each proxy in order, first on its own and then wrapped in the impersonation decorator, and
 * returns the first one that gets through, marking it when impersonation was needed. It returns
 * null if no proxy works or the list is empty.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ProxyDiscovery
{
    internal class ProxyDiscoverer : IProxyDiscoverer
    {
        private const string s_Component = Constants.ProxyDiscoverer;

        private Settings  m_Settings;
        private ILogger   m_Logger;

        public ProxyDiscoverer(Settings settings, ILogger logger)
        {
            m_Settings = settings;
            m_Logger = logger;
        }

        public ProxySettings FindWorkingProxy(IEnumerable<ProxySettings> foundProxies)
        {
            foreach (var proxy in foundProxies)
            {
                m_Logger.LogMessage(s_Component, Loglevel.Info, $"Trying Proxy. {proxy?.ProxyServer}");

                IHttpRequestDecoratee tbase = new ProxyDiscovererHttpRequestDecoratee(m_Settings, proxy, m_Logger);

                if (tbase.SendHttpRequest())
                {
                    m_Logger.LogMessage(s_Component, Loglevel.Info, "Working Proxy without Impersonation.");
                    return proxy;
                }

                m_Logger.LogMessage(s_Component, Loglevel.Info, $"Proxy did not work, retrying with Impersonation. {proxy?.ProxyServer}");

                // The impersonation decorator wraps the same plain test request, so both attempts
                // go to the same host through the same proxy.
                var impersonationBase = new HttpRequestImpersonationDecorator(tbase, proxy, m_Logger);

                if (impersonationBase.SendHttpRequest())
                {
                    m_Logger.LogMessage(s_Component, Loglevel.Info, "Proxy worked with Impersonation.");
                    // Changes the ProxySettings object that was passed in, so anyone holding it
                    // later can see that impersonation is required.
                    proxy.NeedsImpersonation = true;
                    return proxy;
                }

                m_Logger.LogMessage(s_Component, Loglevel.Info, $"Proxy with Impersonation did not work.");
            }

            return null;
        }

        public bool NeedsToUseProxy()
        {
            m_Logger.LogMessage(s_Component, Loglevel.Debug, "NeedsToUseProxy, Pinging without proxy.");
            return !new ProxyDiscovererHttpRequestDecoratee(m_Settings, null, m_Logger).SendHttpRequest();
        }
    }
}
