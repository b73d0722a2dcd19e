/*
 * Two small helpers for the HTTP service: a base URL read from the "AzureBaseUrl" config key, and
 * a JSON serializer built on Newtonsoft.Json.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService.Interface;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Text;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    [ExcludeFromCodeCoverage]
    internal class AzureBaseUrl : IAzureBaseUrl
    {
        public string EndpointBaseUrl { get; set; }

        public AzureBaseUrl(ITcConfigProvider tcConfigProvider)
        {
            EndpointBaseUrl = tcConfigProvider.Get("AzureBaseUrl");
        }
    }

    [ExcludeFromCodeCoverage]
    internal class JSONSerializer : IJSONSerializer
    {
        public StringContent GetStringContentOf(object obj)
        {
            // Returning null instead of serializing a JSON null is what makes HttpServiceBase
            // reject POST and PUT without a payload.
            if (obj == null) return null;

            return new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
        }

        public T ParseObject<T>(string json)
        {
            // Malformed JSON can raise JsonReaderException, which SendRequest turns into an
            // InternalServerError mediator.
            return JsonConvert.DeserializeObject<T>(json);
        }

    }
}
