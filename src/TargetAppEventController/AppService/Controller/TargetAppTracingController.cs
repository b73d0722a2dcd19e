/*
 * Forwards every call to the injected session manager: enabling providers for a target process,
 * disabling them, reporting whether tracing is active, and disposal. It keeps no state of its own
 * besides that manager.
 */
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller
{
    using System;
    using System.Collections.Generic;
    using Itf;

    /// <inheritdoc />
    public class TargetAppTracingController : ITargetAppTracingController, IDisposable
    {
        private ITargetAppEventProvidingSessionManager m_TargetAppEventProvidingSessionManager;

        public TargetAppTracingController(ITargetAppEventProvidingSessionManager targetAppEventProvidingSessionManager)
        {
            // A null manager fails here, so the other members can use the field without checking
            // it.
            m_TargetAppEventProvidingSessionManager = targetAppEventProvidingSessionManager ?? throw new ArgumentNullException(nameof(targetAppEventProvidingSessionManager));
        }

        /// <summary>
        /// Read from the manager on each access, so it follows sessions as they start and stop.
        /// </summary>
        public bool TracingIsActive => m_TargetAppEventProvidingSessionManager.HasActiveProvidingSessions;

        /// <inheritdoc />
        public EnableTargetAppEventProvidingResultCode EnableProvidersForTargetApp(IEnumerable<string> providers, int targetAppProcessID)
        {
            // pass to session management for "merge" and distribution to ITracingSessions
            return m_TargetAppEventProvidingSessionManager.EnableProvidersForTargetApp(providers, targetAppProcessID);
        }

        /// <inheritdoc />
        public bool DisableProvidersForTargetApp(int targetAppProcessID)
        {
            // pass to session management for "merge" and distribution to ITracingSessions
            return m_TargetAppEventProvidingSessionManager.DisableProvidersForTargetApp(targetAppProcessID);
        }

        /// <summary>
        /// Disposing the controller disposes the injected manager as well, so that manager must not
        /// be used through another reference afterwards.
        /// </summary>
        public void Dispose()
        {
            m_TargetAppEventProvidingSessionManager.Dispose();
        }
    }
}
