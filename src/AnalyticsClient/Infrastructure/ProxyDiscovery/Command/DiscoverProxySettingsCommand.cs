/*
 * Command that decides whether the analytics client needs a proxy and then starts client
 * registration through the command router. It does nothing when the client is disabled in
 * settings. If a direct test request fails, it reads proxy settings from the registry manager,
 * asks the proxy discoverer for one that works, and hands that proxy to the HTTP client provider
 * before registering. Registration is skipped when no proxy is listed or when none of the listed
 * proxies works.
 */
using Microsoft.Win32;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ClientProvider;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using System.Linq;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ProxyDiscovery.Command
{
    internal class DiscoverProxySettingsCommand : ITcCommand
    {
        private const string s_Component = Constants.ProxyDiscoverer;

        private ICommandRouter         m_CommandRouter;
        private IProxyDiscoverer       m_ProxyDiscoverer;
        private IRegistryManager       m_RegistryManager;
        private IHttpClientProvider    m_HttpClientProvider;
        private ILogger                m_Logger;
        private Settings               m_Settings;

        public DiscoverProxySettingsCommand(ICommandRouter commandRouter, IProxyDiscoverer proxyDiscoverer,
                                             IRegistryManager registryManager, IHttpClientProvider provider, ILogger logger, Settings settings)
        {
            CommandId = TcCommandIdentifiers.ProxyDiscoveryCommand;
            m_CommandRouter = commandRouter;
            m_ProxyDiscoverer = proxyDiscoverer;
            m_RegistryManager = registryManager;
            m_HttpClientProvider = provider;
            m_Logger = logger;
            m_Settings = settings;
        }

        public TcCommandIdentifiers CommandId { get; set; }

        public void Execute(ICommandParams commandParam)
        {
            if (!m_Settings.EnableAnalyticsClient)
            {
                m_Logger.LogMessage(s_Component, Loglevel.Info, "AnalyticsClient is disabled");
                return;
            }

            // True here means the direct test request to HostToPing failed, not that a proxy is
            // configured.
            if (m_ProxyDiscoverer.NeedsToUseProxy())
            {
                m_Logger.LogMessage(s_Component, Loglevel.Info, "Discovering proxy settings.");
                ProxySettings proxySetting;

                // ToList reads the registry results once, so the count check and FindWorkingProxy
                // both see the same list.
                var foundProxies = m_RegistryManager.GetProxySettings().ToList();

                m_Logger.LogMessage(s_Component, Loglevel.Info, "Proxy settings discovered.");

                if (foundProxies.Count < 1)
                {
                    m_Logger.LogMessage(s_Component, Loglevel.Info, "No proxy setting found. Not using any.");
                    return;
                }
                proxySetting = m_ProxyDiscoverer.FindWorkingProxy(foundProxies);

                if (proxySetting == null)
                {
                    m_Logger.LogMessage(s_Component, Loglevel.Info, "No Working proxy found. Ignoring AnalyticsClient");
                    return;
                }

                m_Logger.LogMessage(s_Component, Loglevel.Info, "Working proxy found: url: " + proxySetting.ProxyServer + ", bypass: " + proxySetting.ProxyOverride);

                // The proxy is handed to the provider before RegisterClient runs, and registration
                // follows synchronously after this call.
                m_HttpClientProvider.InitProxySettings(proxySetting);

                RegisterClient();
            }
            else
            {
                m_Logger.LogMessage(s_Component, Loglevel.Info, "No need for proxy setup.");
                RegisterClient();
            }
        }

        private void RegisterClient()
        {
            // Registration is dispatched as a separate RegisterClientCommand through the router
            // instead of being called directly.
            m_CommandRouter.Execute(m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.RegisterClientCommand));
        }
    }
}
