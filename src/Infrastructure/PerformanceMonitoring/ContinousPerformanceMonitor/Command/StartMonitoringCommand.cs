/*
 * Command that starts continuous performance monitoring when the router dispatches
 * StartMonitoringCommand, but only if configuration enables it; the command parameter is ignored.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor;


namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Command
{
    internal class StartMonitoringCommand : ITcCommand
    {
        public TcCommandIdentifiers CommandId { get; private set; }
        private PerformanceMonitorManager m_PerformanceMonitorManager;

        private ITcConfigProvider m_TcConfigProvider;

        public StartMonitoringCommand(PerformanceMonitorManager performanceMonitorManager, ITcConfigProvider tcConfigProvider)
        {
            this.m_PerformanceMonitorManager = performanceMonitorManager;
            this.m_TcConfigProvider = tcConfigProvider;
            CommandId = TcCommandIdentifiers.StartMonitoringCommand;
        }

        public void Execute(ICommandParams commandParam)
        {
            bool parsed;
            // The flag is read on each Execute, not once at construction. A missing or unparsable
            // value fails TryParse and leaves monitoring off; TryParse accepts True or true
            // regardless of case.
            if (bool.TryParse(m_TcConfigProvider.Get("PerformanceMonitoringEnabled"), out parsed) && parsed)
            {
                m_PerformanceMonitorManager.Start();
            }
        }
    }
}
