/*
 * Starts and stops the event upload; Start(true) ends it once stored data is sent.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender
{
    public interface ITransferController
    {
        bool OfflineDataAvailableToBeSent();

        void Start(bool stopAfterAllDataIsSent = false);

        void Stop();
    }
}
