/*
 * Command that opens the external message intake and then logs that the connector started; the
 * command parameter is not used.
 */
using System;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.Itf;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.MessengerCmd
{
    internal class StartTelemetryConnectorCommand : ITcCommand
    {
        private const string s_LogSource = "Service";
        private ITcMessageGateHandler m_TcActivatorMessageHandler;
        private ILogger m_Logger;
        
        /// <summary>
        /// The gate handler is required, but the logger may be null, in which case nothing is
        /// logged.
        /// </summary>
        public StartTelemetryConnectorCommand(ITcMessageGateHandler tcActivatorMessageHandler, ILogger logger)
        {
            if (tcActivatorMessageHandler is null)
            {
                throw new ArgumentNullException("MessengerActivatorCommand Constructor");
            }

            m_TcActivatorMessageHandler = tcActivatorMessageHandler;
            m_Logger = logger;
        }
        /// <summary>
        /// Identifier this command reports for itself.
        /// </summary>
        public TcCommandIdentifiers CommandId => TcCommandIdentifiers.StartExternalMessageServerCommand;
       
        public void Execute(ICommandParams commandParam)
        {
            // Listening starts before the log line, so the message is written only if
            // StartMessageListening returns without throwing.
            m_TcActivatorMessageHandler.StartMessageListening();
            m_Logger?.LogMessage(s_LogSource, Loglevel.Info, "TelemetryConnector Started");
        }
    }
}
