/*
 * Moves stored event records to a remote endpoint in batches for as long as the connectivity
 * checker reports a connection. Start subscribes to the checker's connection events. Each
 * established event launches a background loop that checks the send conditions, reads the oldest
 * records, sends them through a request object built for that batch, and deletes them only after a
 * successful send. A lost connection, a failed send or Stop clears the shared run flag, which ends
 * the loop at its next check. In stop-after-all-data mode, the loop stops the whole controller
 * once conditions fail and the store is empty.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender
{
    internal class AzureTransferController : ITransferController
    {
        /// <summary>
        /// Maximum number of records taken per batch. The setter rejects zero and anything above
        /// 1000 with InvalidOperationException, and it logs every accepted value.
        /// </summary>
        public int BaseEventCountToSend
        {
            get => m_EventCountToSend;
            set
            {
                // The constructor assigns through this setter, so an out-of-range value in the
                // settings makes construction throw.
                if (value > 1000 || value == 0)
                {
                    throw new InvalidOperationException("Invalid value given!");
                }
                m_EventCountToSend = value;
                m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Info, string.Format("Log entries to send is modified to: {0}.", value));
            }
        }

        /// <summary>
        /// Milliseconds the send loop sleeps after each batch attempt, whether the send succeeded
        /// or threw. Values below 1000 are rejected.
        /// </summary>
        public int ContinousSendInterval
        {
            get => m_SendInterval;
            set
            {
                if (value < 1000)
                {
                    throw new InvalidOperationException("Invalid value given! Min : 1000");
                }
                m_SendInterval = value;
                m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Info, string.Format("Log entries send interval is modified to: {0}.", value));

            }
        }

        /// <summary>
        /// Milliseconds the send loop sleeps whenever a send condition is unmet. Values below 10000
        /// are rejected.
        /// </summary>
        public int ConditionCheckInterval
        {
            get => m_ConditionCheckInterval;
            set
            {
                if (value < 10000)
                {
                    throw new InvalidOperationException("Invalid value given! Min : 10000");
                }
                m_ConditionCheckInterval = value;
                m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Info, string.Format("Condition check interval is modified to: {0}.", value));

            }
        }

        /// <summary>
        /// Stores the collaborators and applies the three settings through the validating setters.
        /// It leaves the run flag false, so nothing is sent until Start has been called and the
        /// checker raises an established event.
        /// </summary>
        public AzureTransferController(IEventDtoAccessProvider eventDtoAccessProvider,
                                       Settings settings,
                                       IEnumerable<IDataSendCondition> conditions,
                                       IConnectivityChecker connectivityChecker,
                                       IHttpRequestDecorateeFactory<IList<TargetApplicationEventDto>> dataSenderDecorateeFactory,
                                       ILogger logger)
        {
            m_EventDtoAccessProvider = eventDtoAccessProvider;
            m_SendConditions = conditions;
            m_ConnectivityChecker = connectivityChecker;
            m_DataSenderDecorateeFactory = dataSenderDecorateeFactory;
            m_Logger = logger;
            BaseEventCountToSend = settings.BaseEventCountToSend;
            ContinousSendInterval = settings.ContinousSendIntervalMS;
            ConditionCheckInterval = settings.ConditionCheckIntervalMS;
            m_AllowedToRun = false;
        }

        /// <summary>
        /// Runs on the connectivity checker's polling thread. It raises the run flag, then starts
        /// the send loop on a separate task so that the polling thread is not blocked.
        /// </summary>
        private void ConnectionEstablishedEventHandler(object o, EventArgs e)
        {
            m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Info, "Azure Connection Established.");
            m_AllowedToRun = true;
            // a loop of an earlier connection that wakes up after this one is established ends instead of sending beside the new one
            int sendingLoop = ++m_SendingLoop;
            Task.Factory.StartNew(() =>
            {
                // Both checks are read afresh on each pass; the run flag and the loop counter are
                // volatile because other threads write them.
                while (m_AllowedToRun && sendingLoop == m_SendingLoop)
                {
                    if (!AllConditionsMet())
                    {
                        // In stop-after-all-data mode, unmet conditions with an empty store end
                        // the loop and stop the controller. Otherwise the loop waits and checks
                        // again.
                        if (TryStopControlling())
                        {
                            break;
                        }
                        Thread.Sleep(ConditionCheckInterval);
                    }
                    else
                    {
                        m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Debug, "Conditions met, sending next batch of data.");
                        try
                        {
                            // Takes a full batch when enough records exist, otherwise all that
                            // remain. For example, with a batch size of 100, 250 stored records
                            // yield 100, while 40 stored records yield 40.
                            var eventDtosToSend = m_EventDtoAccessProvider.GetNumberOfAvailableDtos >= BaseEventCountToSend ? m_EventDtoAccessProvider.GetOldestDtos(BaseEventCountToSend).ToList() : m_EventDtoAccessProvider.GetOldestDtos(m_EventDtoAccessProvider.GetNumberOfAvailableDtos).ToList();
                            // The count is taken from the list actually read, so the delete below
                            // removes as many oldest records as were sent, even if more arrive
                            // during the request.
                            var numberOfEventDtosToSend = eventDtosToSend.Count();
                            // Builds a request object around this batch; SendHttpRequest blocks
                            // until the send returns its success flag or throws.
                            var eventBatchSendingResult = m_DataSenderDecorateeFactory.Create(eventDtosToSend).SendHttpRequest();
                            if (eventBatchSendingResult)
                            {
                                m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Info,
                                    string.Format("Transmission Complete, sent {0} entries.", eventDtosToSend.Count));
                                // Records are removed only after a successful send; on failure or
                                // exception they stay stored for a later attempt.
                                m_EventDtoAccessProvider.DeleteOldestDtos(numberOfEventDtosToSend);
                            }
                            else
                            {
                                m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Warning, "Transmission unsuccessful.");
                                // A failed send ends this loop. Sending resumes only when the
                                // established handler runs again, which needs a new established
                                // event from the checker.
                                m_AllowedToRun = false;
                                break;
                            }
                            Thread.Sleep(ContinousSendInterval);
                        }
                        catch (IOException ioEx)
                        {
                            // The batch is not deleted here; after the usual interval the loop
                            // retries with whatever the store then holds.
                            m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Error, "Log file missing (completely processed?): " + ioEx.ToString());
                            Thread.Sleep(ContinousSendInterval);
                        }
                        catch (Exception ex)
                        {
                            // Any other exception is logged and the loop continues after the send
                            // interval, so one bad batch does not end sending.
                            m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Error, "Exception during data send process: " + ex.ToString());
                            Thread.Sleep(ContinousSendInterval);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// True while the store holds at least one record. Start and the start command both use it
        /// to skip starting when there is nothing to drain.
        /// </summary>
        public bool OfflineDataAvailableToBeSent()
        {
            return m_EventDtoAccessProvider.GetNumberOfAvailableDtos > 0;
        }

        /// <summary>
        /// Acts only in stop-after-all-data mode with an empty store. It clears the mode before
        /// calling Stop, so a later Start has to request it again, and it returns true so the
        /// caller leaves its loop.
        /// </summary>
        private bool TryStopControlling()
        {
            if (m_StopAfterAllDataIsSent && m_EventDtoAccessProvider.GetNumberOfAvailableDtos == 0)
            {
                m_StopAfterAllDataIsSent = false;

                Stop();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only lowers the run flag; a running loop finishes its current send or sleep and exits at
        /// the next check.
        /// </summary>
        private void ConnectionLostEventHandler(object o, EventArgs e)
        {
            m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Debug, "Azure Connection Lost.");
            m_AllowedToRun = false;
        }

        /// <summary>
        /// An empty condition set counts as met. Otherwise the conditions are checked in order, and
        /// checking stops at the first one that is unmet.
        /// </summary>
        private bool AllConditionsMet()
        {
            if (m_SendConditions.Count() == 0)
            {
                return true;
            }

            foreach (var condition in m_SendConditions.ToList())
            {
                if (!condition.ConditionMet())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Records the mode first. In stop-after-all-data mode with an empty store, it returns
        /// without starting the checker, and the running state is left as it was.
        /// </summary>
        public void Start(bool stopAfterAllDataIsSent = false)
        {
            m_StopAfterAllDataIsSent = stopAfterAllDataIsSent;

            if (stopAfterAllDataIsSent && !OfflineDataAvailableToBeSent())
            {
                return;
            }

            m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Trace, "Starting Analytics Client.");

            m_ConnectivityChecker.StartConnectionChecking();

            m_ConnectivityChecker.ConnectionEstablished += ConnectionEstablishedEventHandler;
            m_ConnectivityChecker.ConnectionLost += ConnectionLostEventHandler;
            m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Info, "Analytics Client Started.");
            // Marks the controller as running so that Stop will do its teardown; Stop returns
            // early while this is false.
            m_IsRunning = true;
        }

        /// <summary>
        /// Does nothing unless running. It lowers the run flag so the send loop ends, stops the
        /// checker's polling, and removes both handlers so a later Start can subscribe again.
        /// </summary>
        public void Stop()
        {
            if (!m_IsRunning)
            {
                return;
            }
            m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Trace, "Stopping Analytics Client.");

            m_AllowedToRun = false;
            m_ConnectivityChecker.StopConnectionChecking();

            m_ConnectivityChecker.ConnectionEstablished -= ConnectionEstablishedEventHandler;
            m_ConnectivityChecker.ConnectionLost -= ConnectionLostEventHandler;
            m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Info, "Analytics Client Stopped.");
            m_IsRunning = false;
        }

        private IEventDtoAccessProvider m_EventDtoAccessProvider;
        private IConnectivityChecker m_ConnectivityChecker;
        private IHttpRequestDecorateeFactory<IList<TargetApplicationEventDto>> m_DataSenderDecorateeFactory;
        private IEnumerable<IDataSendCondition> m_SendConditions;
        /// <summary>
        /// Written by the event handlers and Stop, and read by the background send loop.
        /// </summary>
        private volatile bool m_AllowedToRun;
        /// <summary>
        /// Incremented for each established event; a loop whose captured number is no longer the
        /// latest exits.
        /// </summary>
        private volatile int m_SendingLoop;

        /// <summary>
        /// Set by Start and cleared by TryStopControlling; it makes an empty store end the
        /// controller instead of waiting.
        /// </summary>
        private bool m_StopAfterAllDataIsSent;

        private int m_EventCountToSend;
        private int m_SendInterval;
        private int m_ConditionCheckInterval;
        private bool m_IsRunning;

        private ILogger m_Logger;
    }
}
