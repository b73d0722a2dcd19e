/*
 * Declares a logging sink that takes a source name, a level and message text.
 */
namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging
{
    public interface ILogger
    {
        void LogMessage(string logSource, Loglevel loglevel, string message);
    }

    /// <summary>
    /// Numbered implicitly from Trace as 0 to Fatal as 5.
    /// </summary>
    public enum Loglevel
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
