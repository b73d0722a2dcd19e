/*
 * Windows service entry point: Main runs a TcService under ServiceBase. OnStart builds the modules
 * activator and starts the connector it activates. The service hands itself over as the
 * IStoppableService, whose InitiateStop goes through ServiceBase.Stop. OnStop stops that same
 * connector.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor;
using Siemens.Welrator.TelemetryConnector.DependencyInjector;
using System.ServiceProcess;

namespace Siemens.Welrator.TelemetryConnector.Manager.TcServiceBase
{
    /// <summary>
    /// The Windows service: activates the modules on start and hands start/stop to the TelemetryConnectorManager.
    /// </summary>
    public class TcService : ServiceBase, IStoppableService
    {
        private TelemetryModulesActivator m_TelemetryModulesActivator;

        public TcService()
        {
            ServiceName = "TelemetryConnector";
        }

        public static void Main()
        {
            Run(new TcService());
        }

        public void InitiateStop()
        {
            // Goes through ServiceBase.Stop rather than calling OnStop directly, so the service is
            // stopped the normal way.
            Stop();
        }

        protected override void OnStart(string[] args)
        {
            m_TelemetryModulesActivator = new TelemetryModulesActivator { TcService = this };
            m_TelemetryModulesActivator.GetActivatedTelemetryConnector.Start();
        }

        protected override void OnStop()
        {
            // Relies on OnStart having created the activator.
            m_TelemetryModulesActivator.GetActivatedTelemetryConnector.Stop();
        }
    }
}
