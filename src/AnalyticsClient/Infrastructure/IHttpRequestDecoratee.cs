/*
 * Request objects expose one blocking send that reports success, and factories build one for each
 * argument, such as an event batch.
 */
using System.Net.Http;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure
{
    internal interface IHttpRequestDecoratee
    {
        bool SendHttpRequest();
    }

    internal interface IHttpRequestDecorateeFactory<T>
    {
        IHttpRequestDecoratee Create(T argument);
    }
}
