/*
 * Declares GET, POST, PUT and DELETE calls that return an HttpResponseMediator<T> directly rather
 * than as a Task; all except DELETE take a payload object.
 */
using System.Net.Http;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    internal interface IHttpService
    {
        HttpResponseMediator<T> SendGet<T>(string endpoint, object payload);
        HttpResponseMediator<T> SendPost<T>(string endpoint, object payload);
        HttpResponseMediator<T> SendPut<T>(string endpoint, object payload);
        HttpResponseMediator<T> SendDelete<T>(string endpoint);
    }
}
