/*
 * Declares a source of HttpClient objects that exposes the current ProxySettings and lets a caller
 * set them through InitProxySettings.
 */
using System.Net.Http;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ClientProvider
{
    internal interface IHttpClientProvider
    {
        ProxySettings ProxySettings { get; }
        void InitProxySettings(ProxySettings proxy);
        HttpClient GetHttpClient();
    }
}
