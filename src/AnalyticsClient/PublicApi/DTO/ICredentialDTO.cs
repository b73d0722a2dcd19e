/*
 * Read-only client id, queue path and SAS key returned by registration.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DTO
{
    public interface ICredentialDTO
    {
        string ClientID { get; }
        string QueuePath { get; }
        string SASKey { get; }
    }
}
