using Siemens.Welrator.TelemetryConnector.Communication.Itf;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using System;


namespace Siemens.Welrator.TelemetryConnector.Manager.TcServiceBase
{
    /// <summary>
    /// This class is used to start/stop the communication between TCServiceBase and ITC.
    /// Start: Invokes start commands of all Handlers.
    /// Stop: Invokes Stop commands of all Handlers.
    /// </summary>
    internal class TelemetryConnectorManager : ITelemetryConnectorManager
    {
        #region Private Members
        /// <summary>
        /// Command routers, invokes registered commands
        /// </summary>
        private ICommandRouter m_CommandRouter = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Public constructor of TelemetryConnectorManager Class.
        /// </summary>
        /// <param name="commandRouter"> Command router to invoke start commands</param>
        public TelemetryConnectorManager(ICommandRouter commandRouter)
        {
            if (commandRouter == null)
            {
                throw new ArgumentNullException("TelemetryConnectorManagerInternal Constructor.");
            }
            m_CommandRouter = commandRouter;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This method invokes start commands for each handler registered in TC service base. 
        /// </summary>
        public void Start()
        {
            // Proxy discovery runs first, then the message server, the data transfer and
            // monitoring last. Each command gets a fresh parameter object, and only the data
            // transfer command is given an input parameter.
            m_CommandRouter.Execute(m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.ProxyDiscoveryCommand));
            m_CommandRouter.Execute(m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.StartExternalMessageServerCommand));
            ICommandParams cmdParam = m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.StartDataTransferControllingCommand);
            cmdParam.InputParam = Constants.StartOnlyIfOfflineDataAvailable;
            m_CommandRouter.Execute(cmdParam);
            m_CommandRouter.Execute(m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.StartMonitoringCommand));
        }

        /// <summary>
        /// This method invokes Stop commands for each handler registered in TC service base. 
        /// </summary>
        public void Stop()
        {
            // pipe messages stop first and the data transfer last: a message being processed and the disposed tracing sessions start the transfer
            ICommandParams cmdParam = m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.StopExternalMessageServerCommand);
            m_CommandRouter.Execute(cmdParam);
            cmdParam = m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.TargetAppTracingSettingChangedCommand);
            // "Dispose" is the exact string TargetAppTracingSettingChangedCommand checks for. It
            // then disposes the tracing controller instead of parsing a pipe message, so both
            // strings must stay identical.
            cmdParam.InputParam = "Dispose";
            m_CommandRouter.Execute(cmdParam);
            // The data transfer stops last, after the message server and the tracing sessions, as
            // the comment above explains.
            m_CommandRouter.Execute(m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.StopDataTransferControllingCommand));
        }
        #endregion
    }
}
