/*
 * Holds a shared string constant whose value equals its own name.
 */
namespace Siemens.Welrator.TelemetryConnector.Communication.Itf
{
    public class Constants
    {
        public const string StartOnlyIfOfflineDataAvailable = "StartOnlyIfOfflineDataAvailable";
    }
}
