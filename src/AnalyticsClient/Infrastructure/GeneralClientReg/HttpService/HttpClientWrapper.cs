/*
 * Forwards asynchronous DELETE, GET, POST and PUT calls to an HttpClient obtained from the
 * injected provider.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ClientProvider;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService.Interface;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Threading.Tasks;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    [ExcludeFromCodeCoverage]
    class HttpClientWrapper : IHttpClientWrapper
    {
        /// <summary>
        /// The provider is asked for a client on every call instead of the wrapper holding one, so
        /// each request uses whatever client, and whatever settings, the provider hands out at that
        /// moment.
        /// </summary>
        private IHttpClientProvider m_HttpClientProvider;

        public HttpClientWrapper(IHttpClientProvider clientProvider)
        {
            m_HttpClientProvider = clientProvider;
        }

        /// <summary>
        /// The task is returned without being awaited, so status codes and network errors reach the
        /// caller only through that task.
        /// </summary>
        public Task<HttpResponseMessage> DeleteAsync(string url)
        {
            return m_HttpClientProvider.GetHttpClient().DeleteAsync(url);
        }

        public Task<HttpResponseMessage> GetAsync(string url)
        {
            return m_HttpClientProvider.GetHttpClient().GetAsync(url);
        }

        public Task<HttpResponseMessage> PostAsync(string url, HttpContent content)
        {
            return m_HttpClientProvider.GetHttpClient().PostAsync(url, content);
        }

        public Task<HttpResponseMessage> PutAsync(string url, HttpContent content)
        {
            return m_HttpClientProvider.GetHttpClient().PutAsync(url, content);
        }
    }
}
