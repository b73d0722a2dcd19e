/*
 * Plain holder for a client ID, a queue path and a SAS key; it has no JSON attributes, so
 * serialization uses the property names as they stand.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DTO;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.DTO
{
    internal class CredentialDTO : ICredentialDTO
    {
        public string ClientID { get; set; }
        public string QueuePath { get; set; }
        public string SASKey { get; set; }
    }
}
