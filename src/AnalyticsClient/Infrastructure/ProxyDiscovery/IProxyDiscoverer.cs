/*
 * Decides whether a proxy is needed and picks one working proxy from a supplied collection of
 * candidate ProxySettings.
 */
using System.Collections.Generic;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ProxyDiscovery
{
    internal interface IProxyDiscoverer
    {
        ProxySettings FindWorkingProxy(IEnumerable<ProxySettings> foundProxies);
        bool NeedsToUseProxy();
    }
}
