namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi
{
    /// <summary>
    /// The caller picks the format, e.g. "yyyyMMdd"; only the formatted string is returned.
    /// </summary>
    public interface ITimeProvider
    {
        /// <summary>
        /// Today's date in the given format
        /// </summary>
        string TodayAsString(string format);
    }
}
