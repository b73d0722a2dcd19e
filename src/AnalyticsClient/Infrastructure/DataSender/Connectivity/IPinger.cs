namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Connectivity
{
    internal interface IPinger
    {
        /// <summary>
        /// Reachability only; response time is checked separately with HasGoodResponseTime.
        /// </summary>
        bool IsConnectedToInternet();
        /// <summary>
        /// Checks response time against given threshold
        /// </summary>
        bool HasGoodResponseTime(long responseThresholdMillis);
        void CheckNetwork();
    }
}
