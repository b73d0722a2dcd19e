namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller
{
    using System.Collections.Generic;
    using Itf;

    /// <summary>
    /// Encapsulation of tracing functionality
    /// For details on tracing understanding see https://docs.microsoft.com/de-de/windows/win32/api/evntcons/nf-evntcons-opentracew
    /// 
    /// A session is defined as a "live session" which generates a
    /// TargetAppEvent for each TargetApp event recorded by after calling StartProcessingTargetAppEvents(),
    /// see https://docs.microsoft.com/de-de/windows/win32/api/evntcons/ns-evntcons-event_trace_logfilew?redirectedfrom=MSDN#remarks
    /// </summary>
    public class TracingSession : ITracingSession
    {
        private const string s_SessionName = @"Siemens Telemetry Connector Tracing Session";
        private ITechnologySpecificTracingSession m_TracingInfrastructure;
        private ITargetAppEventProcessor m_TargetAppEventProcessor;
        private TracingSessionLogger m_Logger;

        // "IDictionary<string, int>" maps "Providername" ==> usage count.
        // = Provides a map of provider names to reference count to allow multiple filter
        // configurations for overlapping process IDs.
        private IDictionary<string, int> m_ProviderNames = new Dictionary<string, int>();

        public TracingSession(ITargetAppEventProcessor traceEventProcessor, ITechnologySpecificTracingSession tracingInfrastructure, Communication.Itf.Logging.ILogger logger)
        {
            m_TargetAppEventProcessor = traceEventProcessor;
            m_TracingInfrastructure = tracingInfrastructure;
            m_Logger = new TracingSessionLogger(logger);
            SessionStartedResult = new SessionState<StartResultCode>();
            SessionStoppedResult = new SessionState<StopResultCode>();
        }

        public bool IsSessionRunning
        {
            // Both Running and AlreadyRunning count as running; any other code does not.
            get { return SessionStartedResult.ResultCode == StartResultCode.Running || SessionStartedResult.ResultCode == StartResultCode.AlreadyRunning; }
        }

        public SessionState<StartResultCode> SessionStartedResult { get; private set; }

        public SessionState<StopResultCode> SessionStoppedResult { get; private set; }

        public bool HasEnabledProviders
        {
            get { return m_ProviderNames.Count > 0; }
        }

        public void StartSession()
        {
            if (!IsSessionRunning)
            {
                // StartProcessingTargetAppEvents blocks until processing stops. The using block
                // therefore disposes the infrastructure session only after StopSession.
                using (m_TracingInfrastructure.CreateTracingSession(s_SessionName))
                {
                    // create and setup the event processing thread
                    m_TargetAppEventProcessor.Init();
                    m_TracingInfrastructure.AddTargetAppEventProcessor(m_TargetAppEventProcessor);

                    m_Logger.SessionStarted(s_SessionName);
                    // Must be set before the blocking call below, or a caller waiting for a result
                    // code never sees one.
                    SessionStartedResult.ApplyResultCode(StartResultCode.Running);

                    m_TracingInfrastructure.StartProcessingTargetAppEvents();
                }
            }
            else
            {
                SessionStartedResult.ApplyResultCode(StartResultCode.AlreadyRunning);
            }
        }

        public void StopSession()
        {
            // Does nothing unless running, so a stop after a failed start changes no result code.
            if (IsSessionRunning)
            {
                // All providers are disabled here regardless of their reference counts.
                foreach (string providerName in m_ProviderNames.Keys)
                {
                    m_TracingInfrastructure.DisableProvider(providerName);
                }

                m_ProviderNames.Clear();

                // session is stopped which means the background thread is going to finish with all currently queues event ids.
                m_TracingInfrastructure.StopProcessingTargetAppEvents();

                // clean resources for thread reading from queue, this triggers the last publish event
                m_TargetAppEventProcessor.Dispose();

                // notice it is not signaled whether the background thread has been stopped.
                SessionStartedResult.ApplyResultCode(StartResultCode.None);

                SessionStoppedResult.ApplyResultCode(StopResultCode.Completed);
                m_Logger.SessionStopped(s_SessionName);
            }
        }

        public bool EnableProvider(string provider)
        {
            bool enableProviderSucceeded = false;
            // Fails without effect when the session is not running or the name is null or empty.
            if (IsSessionRunning && !string.IsNullOrEmpty(provider))
            {
                enableProviderSucceeded = EnableProviderIfNotAlreadyEnabled(provider);
            }

            return enableProviderSucceeded;
        }

        // in release flow:
        // on release of target application this is called for each registered provider
        public bool DisableProvider(string provider)
        {
            bool disableProviderSucceeded = false;
            if (IsSessionRunning && !string.IsNullOrEmpty(provider))
            {
                // Post-decrement: the stored value counts enables beyond the first, so the
                // provider is disabled only when the value was 0 before this call. Example: two
                // enables leave 1; the first disable leaves 0 and keeps the provider, and the
                // second disables and removes it. A name that was never enabled throws
                // KeyNotFoundException.
                if (m_ProviderNames[provider]-- == 0)
                {
                    m_TracingInfrastructure.DisableProvider(provider);
                    m_ProviderNames.Remove(provider);
                    m_Logger.LogDisableProvider(provider, s_SessionName);
                }

                disableProviderSucceeded = true;
            }

            return disableProviderSucceeded;
        }

        private bool EnableProviderIfNotAlreadyEnabled(string provider)
        {
            bool enableProviderSucceeded = true;
            if (!m_ProviderNames.ContainsKey(provider))
            {
                // The first user starts the count at 0; later enables only increment it.
                m_ProviderNames.Add(provider, 0);
                enableProviderSucceeded = m_TracingInfrastructure.EnableProvider(provider);
            }
            else
            {
                m_ProviderNames[provider]++; // counts how many times this provider has been enabled
            }

            return enableProviderSucceeded;
        }
    }
}
