using System;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.Logging
{
    /// <summary>
    /// Writes what can't wait for the logging module (e.g. the settings can't be read) to standard error.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Writes to standard error with an "ERROR: " prefix; Message writes the same way without a
        /// prefix.
        /// </summary>
        public static void Error(string message)
        {
            Console.Error.WriteLine("ERROR: " + message);
        }

        public static void Message(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
