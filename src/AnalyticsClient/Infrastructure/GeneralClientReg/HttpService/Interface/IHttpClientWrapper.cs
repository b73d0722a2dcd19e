/*
 * Wraps four HTTP verbs behind an interface so they can be replaced in tests; each takes a URL
 * string and returns the raw HttpResponseMessage as a Task, and POST and PUT also take
 * HttpContent.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService.Interface
{
    internal interface IHttpClientWrapper
    {
        Task<HttpResponseMessage> PostAsync(string url, HttpContent content);
        Task<HttpResponseMessage> PutAsync(string url, HttpContent content);
        Task<HttpResponseMessage> GetAsync(string url);
        Task<HttpResponseMessage> DeleteAsync(string url);
    }
}
