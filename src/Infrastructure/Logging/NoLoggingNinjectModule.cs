/*
 * Binds ILogger to one shared logger whose LogMessage does nothing, so components that need a
 * logger run without any output.
 */
using Ninject.Modules;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.Logging
{
    public class NoLoggingNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ILogger>().To(typeof(NoLogger)).InSingletonScope();
        }
    }

    /// <summary>
    /// Drops every message.
    /// </summary>
    internal class NoLogger : ILogger
    {
        public void LogMessage(string logSource, Loglevel loglevel, string message)
        {
        }
    }
}
