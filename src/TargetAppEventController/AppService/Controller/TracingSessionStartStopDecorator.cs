/*
 * Wraps an ITracingSession so that the session starts on demand when a provider is enabled while
 * it is not running. The session stops as soon as no enabled providers remain. After each start or
 * stop, this decorator sends TargetAppEventControllingStateModifiedCommand through the command
 * router: false after a start and true after a stop. State queries pass straight through to the
 * wrapped session.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;


namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller
{
    public class TracingSessionStartStopDecorator : ITracingSession
    {
        private ILogger m_Logger;
        private IExceptionHandlingPolicy m_ExceptionHandlingPolicy;

        private ITracingSession m_SessionHandler;
        private ICommandRouter m_CommandRouter;

        public TracingSessionStartStopDecorator(ITracingSession sessionHandler, IExceptionHandlingPolicy exceptionHandlingPolicy, ILogger logger, ICommandRouter commandRouter)
        {
            m_SessionHandler = sessionHandler;
            m_ExceptionHandlingPolicy = exceptionHandlingPolicy;
            m_Logger = logger;
            m_CommandRouter = commandRouter;
        }

        public bool IsSessionRunning => m_SessionHandler.IsSessionRunning;

        public bool HasEnabledProviders => m_SessionHandler.HasEnabledProviders;

        public SessionState<StartResultCode> SessionStartedResult => m_SessionHandler.SessionStartedResult;

        public SessionState<StopResultCode> SessionStoppedResult => m_SessionHandler.SessionStoppedResult;

        public bool DisableProvider(string provider)
        {
            // The check follows the disable, so whichever call leaves no providers stops the
            // session, even if that disable itself returned false.
            bool retValue = m_SessionHandler.DisableProvider(provider);
            if (!m_SessionHandler.HasEnabledProviders)
            {
                StopSession();
            }
            
            return retValue;
        }

        public bool EnableProvider(string provider)
        {
            if (!IsSessionRunning)
            {
                // Any start result other than CouldNotStart, including None, triggers a start.
                // Once a start has failed, every later enable returns false without reaching the
                // wrapped session.
                if (SessionStartedResult.ResultCode != StartResultCode.CouldNotStart)
                {
                    StartSession();
                }
                else
                {
                    // we cannot enable a provider when a start session before failed
                    return false;
                }
            }

            // Forwarded right after a start attempt, without checking whether that attempt
            // succeeded.
            return m_SessionHandler.EnableProvider(provider);
        }

        public void StartSession()
        {
            // The wrapped start runs first, so the flag command is sent only after StartSession
            // returns.
            m_SessionHandler.StartSession();
            // sets the flag to decide if the telemetry settings may be changed or not        
            ICommandParams commandParam = m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.TargetAppEventControllingStateModifiedCommand);
            commandParam.InputParam = false;
            m_CommandRouter.Execute(commandParam);
        }

        public void StopSession()
        {          
            // The wrapped stop runs first, so the flag command is sent only after StopSession
            // returns.
            m_SessionHandler.StopSession();

            // clear the flag to decide if the telemetry settings may be changed or not
            ICommandParams commandParam = m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.TargetAppEventControllingStateModifiedCommand);
            commandParam.InputParam = true;
            m_CommandRouter.Execute(commandParam);
        }
    }
}
