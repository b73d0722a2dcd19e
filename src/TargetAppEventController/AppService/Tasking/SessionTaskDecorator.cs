/*
 * Runs the wrapped session's StartSession on a thread-pool task, so the session keeps running in
 * the background. Meanwhile StartSession blocks, polling until the wrapped session reports a start
 * result code or the task faults. StopSession asks the wrapped session to stop, waits for the task
 * and sets the stop result from the task's final status. Provider calls and state queries pass
 * straight through. StopSession needs an earlier StartSession, because it waits on the task that
 * StartSession created.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;
using System.Threading.Tasks;


namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Tasking
{
    public class SessionTaskDecorator : ITracingSession
    {
        private ILogger m_Logger;
        private IExceptionHandlingPolicy m_ExceptionHandlingPolicy;

        private ITracingSession m_SessionHandler;
        /// <summary>
        /// Set by StartSession and awaited by StopSession.
        /// </summary>
        private Task m_TaskToRunIn;

        public SessionTaskDecorator(ITracingSession sessionHandler, IExceptionHandlingPolicy exceptionHandlingPolicy, ILogger logger)
        {
            m_SessionHandler = sessionHandler;
            m_ExceptionHandlingPolicy = exceptionHandlingPolicy;
            m_Logger = logger;
        }

        public bool IsSessionRunning => m_SessionHandler.IsSessionRunning;

        public bool HasEnabledProviders => m_SessionHandler.HasEnabledProviders;

        public SessionState<StartResultCode> SessionStartedResult => m_SessionHandler.SessionStartedResult;

        public SessionState<StopResultCode> SessionStoppedResult => m_SessionHandler.SessionStoppedResult;

        public bool DisableProvider(string provider)
        {
            return m_SessionHandler.DisableProvider(provider);
        }

        public bool EnableProvider(string provider)
        {
            return m_SessionHandler.EnableProvider(provider);
        }

        public void StartSession()
        {
            // The log line runs only once the wrapped StartSession returns, which is when the
            // session thread ends.
            m_TaskToRunIn = Task.Run(() =>
            {
                m_SessionHandler.StartSession();
                m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Info, "Session Thread ended");
            });

            // Checks every 50 ms. The loop relies on the wrapped session setting a code other than
            // None once it has started, or on the task faulting.
            while (SessionStartedResult.ResultCode == StartResultCode.None)
            {
                System.Threading.Thread.Sleep(50);

                if (m_TaskToRunIn.Status == TaskStatus.Faulted)
                {
                    // must break, because no ResultCode given by the thread running the session     
                    break;
                }
            }
            if (m_TaskToRunIn.Status == TaskStatus.Faulted)
            {
                // A faulted start is recorded as CouldNotStart, which makes the start/stop
                // decorator refuse later enables. The task's inner exceptions are then passed to
                // the exception policy.
                SessionStartedResult.ApplyResultCode(StartResultCode.CouldNotStart);
                m_ExceptionHandlingPolicy.HandleExceptions(m_TaskToRunIn.Exception.InnerExceptions);
            }
            m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Info, $"SessionStartedResult: {SessionStartedResult.ResultCode}");
        }

        public void StopSession()
        {
            m_SessionHandler.StopSession();
            // Blocks until the session task has finished, so its final status can be read below.
            Task.WaitAny(m_TaskToRunIn);
            // analyze result

            if (m_TaskToRunIn.Status == TaskStatus.RanToCompletion)
            {
                // A task that ended in any other status, such as Canceled, leaves the stop result
                // unchanged.
                SessionStoppedResult.ApplyResultCode(StopResultCode.Completed);
            }
            else
            if (m_TaskToRunIn.Status == TaskStatus.Faulted)
            {
                SessionStoppedResult.ApplyResultCode(StopResultCode.Faulted);
                m_ExceptionHandlingPolicy.HandleExceptions(m_TaskToRunIn.Exception.InnerExceptions);
            }

            m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Info, $"SessionStoppedResult: {SessionStoppedResult.ResultCode}");
        }
    }
}
