/*
 * Keeps one TargetAppEventProvidingSession per target app process id, all over one shared
 * ITracingSession, and mirrors successful changes into the listening catalog. Enabling creates a
 * session and enables the providers in order. On the first failure it disables whatever the
 * session recorded, drops the session and reports Faulted. Only a run in which every provider
 * succeeds is registered in the catalog. Disabling disables an existing session's providers,
 * removes the process from the catalog and drops the session. Dispose disables the providers of
 * every session and clears the map, but does not update the catalog.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller
{
    /// <summary>
    /// Container of the available TargetAppEventProvider
    /// </summary>
    public class TargetAppEventProvidingSessionManager : ITargetAppEventProvidingSessionManager, IDisposable
    {
        private IListeningCatalog m_ListeningCatalog;
        private ILogger m_Logger;

        /// <summary>
        /// This container holds TargetAppEventProvidingSession objects for target applications controlled by id (process id)
        /// </summary>
        private IDictionary<int, ITargetAppEventProvidingSession> m_TargetAppEventProvidingSessions =
            new Dictionary<int, ITargetAppEventProvidingSession>();

        private ITracingSession m_TracingSession;

        public TargetAppEventProvidingSessionManager(ITracingSession tracingSession, IListeningCatalog listeningCatalog, ILogger logger)
        {
            if (tracingSession == null || listeningCatalog == null || logger == null)
            {
                throw new ArgumentNullException("TargetAppEventProvidingSessionManager Constuctor.");
            }
            m_TracingSession = tracingSession;
            m_ListeningCatalog = listeningCatalog;
            m_Logger = logger;
        }

        /// <summary>
        /// True while at least one process holds a session.
        /// </summary>
        public bool HasActiveProvidingSessions => m_TargetAppEventProvidingSessions.Count > 0;

        #region Methods

        public EnableTargetAppEventProvidingResultCode EnableProvidersForTargetApp(IEnumerable<String> providersToEnable, int targetAppProcessID)
        {
            // A null list returns Completed without creating a session or registering anything in
            // the catalog.
            if (providersToEnable == null)
                return EnableTargetAppEventProvidingResultCode.Completed;

            // While a process still holds a session, a new provider list is ignored. The process
            // must be disabled first before its providers can change.
            if (TargetAppAlreadyEnabledItsProviders(targetAppProcessID))
                return EnableTargetAppEventProvidingResultCode.AlreadyEnabled;

            // create new session only if no other session with the same processID is available     
            var targetAppEventProvidingSession = InitNewTargetAppEventProvidingSession(targetAppProcessID);

            foreach (String provider in providersToEnable)
            {
                // Example: for ["A", "", "B"], "A" is enabled, then "" returns Faulted. Cleanup
                // disables "A" and removes the session, and "B" is never tried.
                if (targetAppEventProvidingSession.EnableProvider(provider) == EnableTargetAppEventProvidingResultCode.Faulted)
                {
                    CleanUpTargetAppTracingSession(targetAppProcessID);
                    return EnableTargetAppEventProvidingResultCode.Faulted;
                }
            }

            // Reached only when every provider succeeded. An empty list gets here too: it creates
            // a session with no providers and registers an empty set.
            m_ListeningCatalog.RegisterItem(new ListeningInfo()
            {
                ProcessID = targetAppProcessID,
                IsEnabling = true,
                ProviderNames = providersToEnable
            });

            return EnableTargetAppEventProvidingResultCode.Completed;
        }

        public bool DisableProvidersForTargetApp(int targetAppProcessID)
        {
            bool retValue = false;

            ITargetAppEventProvidingSession session;
            if (m_TargetAppEventProvidingSessions.TryGetValue(targetAppProcessID, out session))
            {
                // The result of DisableProviders is ignored, so this method returns true whenever
                // a session existed.
                session.DisableProviders();

                // Registers a disabling entry, which removes the process from the catalog.
                m_ListeningCatalog.RegisterItem(new ListeningInfo()
                {
                    ProcessID = targetAppProcessID,
                    IsEnabling = false,
                    ProviderNames = null
                });

                m_TargetAppEventProvidingSessions.Remove(targetAppProcessID);
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Catalog entries are left in place here; only the sessions and their providers are
        /// released.
        /// </summary>
        public void Dispose()
        {
            // try to remove the sessions properly
            foreach (var targetAppEventProvidingSession in m_TargetAppEventProvidingSessions)
            {
                targetAppEventProvidingSession.Value.DisableProviders();
            }
            m_TargetAppEventProvidingSessions.Clear();
        }

        /// <summary>
        /// Init a new empty targetapp event provider session and returns the reference for it
        /// </summary>
        /// <returns></returns>
        private ITargetAppEventProvidingSession InitNewTargetAppEventProvidingSession(int targetAppProcessID)
        {
            var session = new TargetAppEventProvidingSession(targetAppProcessID, m_TracingSession, m_Logger);

            // Callers have already checked that no session exists for this id, so this adds an
            // entry rather than replacing one.
            m_TargetAppEventProvidingSessions[targetAppProcessID] = session;

            return session;
        }
        #endregion
        #region HelperMethod
        private Boolean TargetAppAlreadyEnabledItsProviders(int targetAppProcessID)
        {
            if (m_TargetAppEventProvidingSessions.ContainsKey(targetAppProcessID))
            {
                m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Warning, $"TargetApp {targetAppProcessID} already enabled its providers");
                return true;
            }
            return false;
        }

        private void CleanUpTargetAppTracingSession(int targetAppProcessID)
        {
            // Relies on InitNewTargetAppEventProvidingSession having stored the session under this
            // id.
            m_TargetAppEventProvidingSessions[targetAppProcessID].DisableProviders();
            m_Logger?.LogMessage(Constants.TargetAppEventControllerComponent, Loglevel.Error, $"TargetApp {targetAppProcessID} could not enabled its providers, so there is no tracing session for it! ");
            m_TargetAppEventProvidingSessions.Remove(targetAppProcessID);
        }
        #endregion
    }
}
