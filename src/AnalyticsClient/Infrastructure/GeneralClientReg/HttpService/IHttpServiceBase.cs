/*
 * Declares the asynchronous core of an HTTP service: replacing the base URL and sending a request
 * with any HttpMethod.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    internal interface IHttpServiceBase
    {
        string ModifyBaseURL(string newUrl);

        Task<HttpResponseMediator<T>> SendRequest<T>(HttpMethod method, string endpoint, object payload);
    }
}
