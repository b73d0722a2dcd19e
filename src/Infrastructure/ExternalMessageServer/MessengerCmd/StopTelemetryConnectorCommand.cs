/*
 * Command that closes the external message intake and then logs that the connector stopped; its
 * parameter is ignored.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.Itf;
using System;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.MessengerCmd
{
    internal class StopTelemetryConnectorCommand : ITcCommand
    {
        private const string s_LogSource = "Service";
        private ITcMessageGateHandler m_TcActivatorMessageHandler;
        private ILogger m_Logger;

        /// <summary>
        /// The gate handler must be given, while a null logger just turns the log line off.
        /// </summary>
        public StopTelemetryConnectorCommand(ITcMessageGateHandler tcActivatorMessageHandler, ILogger logger)
        {
            if (tcActivatorMessageHandler is null)
            {
                throw new ArgumentNullException("StopTelemetryConnectorCommand Constructor");
            }

            m_TcActivatorMessageHandler = tcActivatorMessageHandler;
            m_Logger = logger;
        }

        /// <summary>
        /// Identifier this command reports for itself.
        /// </summary>
        public TcCommandIdentifiers CommandId => TcCommandIdentifiers.StopExternalMessageServerCommand;

        public void Execute(ICommandParams commandParam)
        {
            // The log line follows the stop, so it appears only if StopMessageListening did not
            // throw.
            m_TcActivatorMessageHandler.StopMessageListening();
            m_Logger?.LogMessage(s_LogSource, Loglevel.Info, "TelemetryConnector Stopped");
        }
    }
}
