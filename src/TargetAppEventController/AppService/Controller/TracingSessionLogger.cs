/*
 * Writes log messages about enabling and disabling providers and about starting and stopping a
 * named session. Each message is tagged with the target app event controller component. A null
 * logger is tolerated: the null-conditional call simply logs nothing. The class holds no state
 * other than the logger.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;


namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller
{
    internal class TracingSessionLogger
    {
        private ILogger m_Logger;

        public TracingSessionLogger(ILogger logger)
        {
            m_Logger = logger;
        }

        /// <summary>
        /// The result chooses the level: Info when the provider was enabled, Error when it was not.
        /// </summary>
        public void LogEnableProviderResult(bool result, String provider, String sessionName)
        {
            if (result)
            {
                m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Info, $"{provider} provider enabled for Session {sessionName}");
            }
            else
            {
                m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Error, $"{provider} provider could NOT be enabled for Session {sessionName}");
            }
        }

        public void LogDisableProvider(String provider, String sessionName)
        {
            m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Info, $"{provider} provider disabled for Session {sessionName}");
        }

        public void SessionStarted(String sessionName)
        {
            m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Info, $"Session {sessionName} started");
        }

        public void SessionStopped(String sessionName)
        {
            m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Info, $"Session {sessionName} Stopped");
        }
    }
}
