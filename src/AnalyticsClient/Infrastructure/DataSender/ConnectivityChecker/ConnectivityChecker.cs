/*
 * Polls the pinger on a background loop and turns each result into edge events.
 * ConnectionEstablished fires when the state goes from disconnected to connected, and
 * ConnectionLost fires on the reverse change; repeated identical results raise nothing. Starting
 * again cancels the previous loop and resets the state to disconnected, so the first good ping
 * after a restart raises ConnectionEstablished again. Events are raised on the polling thread, and
 * stopping only lowers a flag that the loop sees after its current sleep.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Connectivity;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.ConnectivityChecker
{
    internal class ConnectivityChecker : IConnectivityChecker
    {
        public event EventHandler ConnectionLost;
        public event EventHandler ConnectionEstablished;

        public ConnectivityChecker(IPinger pinger, Settings settings)
        {
            m_Pinger = pinger;
            m_HasConnection = false;
            m_ShouldRun = false;
            m_ConnectionCheckInterval = settings.ConnectionCheckIntervalMS;
        }

        /// <summary>
        /// Returns the polling task, which ends normally once stopped, or canceled when a later
        /// start cancels its token.
        /// </summary>
        public Task StartConnectionChecking()
        {
            CancelPrevious();

            m_ShouldRun = true;

            // the loop watches its own token: a later start cancels it, whatever token the field holds then
            CancellationToken pingCancellationToken = m_PingCancellationToken;
            m_PingingTask = Task.Factory.StartNew(() =>
           {
               while (m_ShouldRun && !pingCancellationToken.IsCancellationRequested)
               {
                   if (m_ShouldRun)
                   {
                       // Throwing with the task's own token ends the task in the Canceled state
                       // rather than the Faulted state.
                       pingCancellationToken.ThrowIfCancellationRequested();
                       CheckConnection();
                   }
                   // The sleep cannot be interrupted, so stopping or cancelling takes effect up to
                   // one interval later.
                   Thread.Sleep(m_ConnectionCheckInterval);
               }
           }, pingCancellationToken);

            return m_PingingTask;
        }

        /// <summary>
        /// Always returns false, the value just stored.
        /// </summary>
        public bool StopConnectionChecking()
        {
            m_ShouldRun = false;
            return m_ShouldRun;
        }

        /// <summary>
        /// Compares against the previous state so that only changes raise events. For example, a
        /// sequence of false, true, true, false raises ConnectionEstablished once and then
        /// ConnectionLost once.
        /// </summary>
        private void SetConnectionState(bool newState)
        {
            bool hadConnection = m_HasConnection;
            m_HasConnection = newState;
            if (hadConnection && !m_HasConnection)
                ConnectionLost?.Invoke(this, EventArgs.Empty);
            if (!hadConnection && m_HasConnection)
                ConnectionEstablished?.Invoke(this, EventArgs.Empty);
        }

        private void CheckConnection()
        {
            m_Pinger.CheckNetwork();
            SetConnectionState(m_Pinger.IsConnectedToInternet());
        }

        /// <summary>
        /// On the first call it only creates the token source. On later calls it signals the old
        /// loop to end, cancels and disposes its source, and forgets the task before a fresh source
        /// is made.
        /// </summary>
        private void CancelPrevious()
        {
            if (m_PingingTask != null)
            {
                m_ShouldRun = false;
                m_CancellationTokenSource.Cancel();
                // Resetting to disconnected makes the next good ping raise ConnectionEstablished,
                // which the transfer controller needs in order to launch its send loop.
                m_HasConnection = false;
                m_CancellationTokenSource.Dispose();
                m_PingingTask = null;
            }
            m_CancellationTokenSource = new CancellationTokenSource();
            m_PingCancellationToken = m_CancellationTokenSource.Token;
        }

        private Task m_PingingTask;
        private CancellationToken m_PingCancellationToken;
        private CancellationTokenSource m_CancellationTokenSource;

        private IPinger m_Pinger;
        private bool m_HasConnection;
        private bool m_ShouldRun;
        private int m_ConnectionCheckInterval;

    }
}
