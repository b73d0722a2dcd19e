/*
 * Buffers incoming text messages in a bounded queue and hands them, oldest first, to the command
 * router on one background task. Start sets the run flag and launches the loop, AddItemToProcess
 * accepts messages only while that flag is set, and Stop clears the flag and waits for the loop to
 * end. The queue is shared between the callers' threads and that task under a lock.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.Itf;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.MessageProcessing
{
    internal class TcMessageProcessor : ITcMessageProcessor
    {
        /// <summary>
        /// Run flag read by both the loop and AddItemToProcess, so messages arriving before Start
        /// or after Stop are dropped.
        /// </summary>
        private bool process;
        Queue<string> m_MessageFifo;
        private ICommandRouter m_CommandRouter;
        private Task m_ProcessTask;

        public TcMessageProcessor(ICommandRouter commandRouter)
        {
            if (commandRouter is null)
            {
                throw new ArgumentNullException("TcPipeMessageProcessor Constructor.");
            }

            m_CommandRouter = commandRouter;
            m_MessageFifo = new Queue<string>();
            process = false;
        }
        public void AddItemToProcess(string message)
        {
            if (process)
            {
                lock (m_MessageFifo)
                {
                    // At most 500 messages wait, and a message arriving while 500 are queued is
                    // discarded without notice.
                    if (m_MessageFifo.Count < 500)
                    {
                        m_MessageFifo.Enqueue(message);
                    }
                }
            }
        }
        public void Start()
        {
            process = true;
            m_ProcessTask = Task.Run(() => { Process(); });
        }
        /// <summary>
        /// Messages still queued at the stop are kept and are handled after the next Start.
        /// </summary>
        public void Stop()
        {
            process = false;
            // the message being processed is finished before the stop goes on
            Task.WaitAny(m_ProcessTask);
        }
        private void Process()
        {
            while (process)
            {
                if (m_MessageFifo.Count > 0)
                {
                    // Each message becomes the input of a freshly built
                    // TargetAppTracingSettingChangedCommand parameter.
                    var tcMessageProcessorConfigParam = m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.TargetAppTracingSettingChangedCommand);
                    lock (m_MessageFifo)
                    {
                        tcMessageProcessorConfigParam.InputParam = m_MessageFifo.Dequeue();
                    }

                    try
                    {
                        m_CommandRouter.Execute(tcMessageProcessorConfigParam);
                    }
                    catch (Exception)
                    {
                        // a message whose command fails does not stop the processing of the next ones
                    }
                }
                else
                {
                    // An empty queue is polled every 100 ms, so a new message can wait up to that
                    // long.
                    Thread.Sleep(100);
                }
            }
        }
    }
}
