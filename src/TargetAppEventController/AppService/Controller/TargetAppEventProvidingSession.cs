/*
 * Tracks the providers that one target app, identified by its process id, has enabled on a tracing
 * session shared by all apps. Enabling records the name before forwarding it to the tracing
 * session. A name that is already recorded counts as success and is not forwarded again.
 * DisableProviders forwards every recorded name to the tracing session and then forgets them all.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;

using System;
using System.Collections.Generic;


namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller
{

    /// <summary>
    /// Represents a session for tracing a single target application with its provider(s)
    /// </summary>
    public class TargetAppEventProvidingSession : ITargetAppEventProvidingSession
    {
        private ITracingSession m_TracingSession;
        private ILogger m_Logger;

        /// <summary>
        /// Used only as a set of provider names; every value is 0.
        /// </summary>
        private IDictionary<String, int> m_ProviderNames = new Dictionary<String, int>();

        public TargetAppEventProvidingSession(int targetAppProcessID, ITracingSession tracingSession, ILogger logger)
        {
            if (tracingSession == null)
                throw new ArgumentNullException("tracingSession");

            m_TracingSession = tracingSession;

            SessionID = targetAppProcessID;

            this.m_Logger = logger;
        }

        public int SessionID { get; private set; }

        /// <summary>
        /// A null or empty name returns Faulted without touching the tracing session.
        /// </summary>
        public EnableTargetAppEventProvidingResultCode EnableProvider(String provider)
        {
            if (!String.IsNullOrEmpty(provider) && EnableProviderInternal(provider))
                return EnableTargetAppEventProvidingResultCode.Completed;

            return EnableTargetAppEventProvidingResultCode.Faulted;
        }

        public bool DisableProviders()
        {
            // Starts at true so that an empty session reports success. The &= keeps disabling the
            // remaining providers after one fails, and the result is true only if every disable
            // succeeded.
            bool retVal = true;
            foreach (string provider in m_ProviderNames.Keys)
            {
                retVal &= m_TracingSession.DisableProvider(provider);
            }
            m_ProviderNames.Clear();
            return retVal;
        }

        private bool EnableProviderInternal(String provider)
        {
            // we may find several targetapp instances which are using those standard providers
            if (m_ProviderNames.ContainsKey(provider))
            {
                m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Warning, $"provider {provider} already enabled for TargetApp {SessionID}");
                return true;
            }

            // The name is recorded before the enable call, so a provider whose enable fails is
            // still disabled later by DisableProviders. The manager's cleanup after a failure
            // relies on this.
            m_ProviderNames.Add(provider, 0);

            if (m_TracingSession.EnableProvider(provider))
            {
                m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Info, $"{provider} provider enabled for TargetApp {SessionID}");
                return true;
            }
            return false;
        }
    }
}
