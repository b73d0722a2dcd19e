/*
 * Formats the current local date, taken at midnight, with a format string given by the caller. A
 * null or empty format is rejected with an ArgumentException before any formatting happens.
 */
using System;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg
{
    class TimeProvider : ITimeProvider
    {
        public string TodayAsString(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                throw new ArgumentException();
            }
            return DateTime.Today.ToString(format);
        }
    }
}
