using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor;

namespace Siemens.Welrator.TelemetryConnector.Manager.StopServiceCmd
{
    /// <summary>
    /// Command to stop the TcServiceBase properly.
    /// </summary>
    internal class StopServiceCommand : ITcCommand
    {
        /// <summary>
        /// Public property CommandId.
        /// </summary>
        public TcCommandIdentifiers CommandId { get; set; }

        /// <summary>
        /// TC service to invoke stop.
        /// </summary>
        IStoppableService m_TcService;

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="service">TcService to invoke Stop.</param>
        public StopServiceCommand(IStoppableService service)
        {
            // The identifier is fixed at construction and cannot be set through the constructor.
            CommandId = TcCommandIdentifiers.StopServiceCommand;
            m_TcService = service;
        }

        /// <summary>
        /// Invokes Exit API.
        /// </summary>
        /// <param name="commandParam">Not used in this case.</param>
        public void Execute(ICommandParams commandParam)
        {
            // The parameter is ignored. For TcService, InitiateStop calls ServiceBase.Stop, and
            // that ends in OnStop.
            m_TcService.InitiateStop();
        }
    }
}
