/*
 * Holds a settable base URL string for endpoints.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService.Interface
{
    internal interface IAzureBaseUrl
    {
        string EndpointBaseUrl { get; set; }
    }
}
