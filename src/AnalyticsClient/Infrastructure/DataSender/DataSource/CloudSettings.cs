/*
 * Immutable holder for the queue path, key and client id read from the registry. It performs no
 * validation, so any of them may be null or empty.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.DataSource
{
    internal class CloudSettings
    {
        public string QueuePath { get; private set; }
        public string SASKey { get; private set; }
        public string ClientID { get; private set; }

        public CloudSettings(string queuePath, string sasKey, string clientID)
        {
            QueuePath = queuePath;
            SASKey = sasKey;
            ClientID = clientID;
        }
    }
}
