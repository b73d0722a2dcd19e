/*
 * Parses JSON text into a typed object and wraps an object as StringContent, which is an
 * HttpContent type.
 */
using System.Net.Http;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService.Interface
{
    internal interface IJSONSerializer
    {
        T ParseObject<T>(string json);
        StringContent GetStringContentOf(object obj);
    }
}
