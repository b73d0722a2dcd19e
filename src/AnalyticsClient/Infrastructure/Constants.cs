/*
 * Component names passed to the logger, so that each message is tagged with the area it comes
 * from.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure
{
    class Constants
    {
        public const string ClientRegComponent = "ClientReg";
        public const string DataSenderComponent = "DataSenderComponent";
        public const string ProxyDiscoverer = "ProxyDiscoverer";
    }
}
