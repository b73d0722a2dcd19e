/*
 * Drives the sampling loop for the monitored process on a background task. StartDataCollection
 * readies a collector and a fresh SimpleDataProcessor, reads the intervals from settings and
 * loops. Each period it runs OnCollectSample under m_SampleLock, which collects
 * collectionsBeforeInspection samples and then spends one tick analyzing them. If analysis reports
 * a problem, collection stops and a StopServiceCommand is routed; if sampling throws, collection
 * stops, the error is logged and observers are notified. StopDataCollection takes the same lock,
 * disposes the collector and processor, and cancels the loop's token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Settings;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Ninject;
using System.Threading.Tasks;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor
{
    internal class DataCollectorManager : IDataCollectorManager
    {
        #region Members
        public List<IObserver> Observers { get => m_Observers; }

        private IPerformanceDataProcessor m_DataProcessor;
        private CancellationTokenSource m_TokenSource;
        private ISettings m_Settings;
        private ILogger m_Logger;
        private IKernel m_Kernel;
        private IDataCollector m_DataCollector;
        private CancellationToken m_Token;
        private ICommandRouter m_CommandRouter;
        private List<IObserver> m_Observers = new List<IObserver>();
        /// <summary>
        /// Collecting ticks per cycle; the tick after them analyzes instead of collecting.
        /// </summary>
        private int m_InspectInterval;
        private int m_CollectInterval;
        private bool m_isRunning;
        /// <summary>
        /// Ticks collected in the current cycle, reset to 0 on the analyzing tick.
        /// </summary>
        private int m_CollectionIteration;
        private readonly object m_SampleLock = new object();
        #endregion

        /// <summary>
        /// Default Constructor, resolves dependency and injects it via Ninject void methods, and provides setup tasks on construction.
        /// </summary>
        public DataCollectorManager(IPerformanceDataProcessor processor, ICommandRouter commandRouter, IDataCollector collector, ISettings settings, ILogger logger)
        {
            m_Logger = logger;
            m_Settings = settings;
            m_DataProcessor = processor;
            m_DataCollector = collector;
            m_TokenSource = new CancellationTokenSource();
            m_Token = m_TokenSource.Token;
            m_CommandRouter = commandRouter;
        }

        /// <summary>
        /// Ninject calls this after construction; m_Kernel is needed only when StartDataCollection
        /// finds no collector.
        /// </summary>
        [Inject]
        private void SetKernel(IKernel kernel)
        {
            this.m_Kernel = kernel;
        }

        public Task StartDataCollection()
        {
            // StopDataCollection nulls the collector, so a restart resolves a new one from the
            // kernel.
            if (m_DataCollector == null)
            {
                m_DataCollector = m_Kernel.Get<IDataCollector>();
            }
            // StopDataCollection disposes and nulls the processor, so each start creates one; the
            // injected processor is replaced even on the first start.
            m_DataProcessor = new SimpleDataProcessor();
            m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Debug, "Data collection started!");
            m_isRunning = true;
            //Configuration values
            m_InspectInterval = m_Settings.Settings.collectionsBeforeInspection;
            m_CollectInterval =  m_Settings.Settings.sampleCollectionPeriodMilis;
            // a collection started again after a stop gets a new token; the loop watches its own
            if (m_TokenSource.IsCancellationRequested)
            {
                m_TokenSource = new CancellationTokenSource();
                m_Token = m_TokenSource.Token;
            }
            CancellationToken token = m_Token;
            return Task.Factory.StartNew(() =>
            {
                token.ThrowIfCancellationRequested();
                while (!token.IsCancellationRequested)
                {
                    // a stop from another thread waits for the sample being taken, and no sample is taken after it
                    lock (m_SampleLock)
                    {
                        if (!token.IsCancellationRequested)
                        {
                            this.OnCollectSample();
                        }
                    }
                    // Sleeping outside the lock keeps StopDataCollection from waiting out a whole
                    // period; after a stop, the loop still finishes its current sleep before it
                    // exits.
                    Thread.Sleep(m_CollectInterval);
                }
            }, token);
        }

        public bool StopDataCollection()
        {
            // Monitor locks are reentrant, so OnCollectSample can call this on the loop thread
            // while it already holds m_SampleLock.
            lock (m_SampleLock)
            {
                if (m_isRunning)
                {
                    // Disposing under the lock means no sample is using these objects. Cancelling
                    // afterwards makes the loop skip further samples.
                    m_DataCollector.Dispose();
                    m_DataProcessor.Dispose();
                    this.m_DataProcessor = null;
                    this.m_DataCollector = null;
                    this.m_TokenSource.Cancel();
                    this.m_isRunning = false;
                    m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Debug, "Data collection Stopped!");
                    return true;
                }
                return false;
            }
        }


        private void OnCollectSample()
        {
            try
            {
                // Example: with m_InspectInterval 3, ticks 1 to 3 collect and tick 4 analyzes and
                // resets the count, so every analysis sees three averages per checker.
                if (m_CollectionIteration < m_InspectInterval)
                {
                    m_DataCollector.CollectValue();
                    m_CollectionIteration++;
                }
                else
                {
                    m_CollectionIteration = 0;
                    AnalyzeData();
                }
            }
            catch (Exception ex)
            {
                // Any exception from collecting, analyzing or routing the stop command ends
                // collection; Notify then runs on the loop thread while m_SampleLock is held.
                StopDataCollection();
                m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Error, "Exception:" + ex.ToString() + ", Stacktrace: " + ex.StackTrace);
                Notify();
            }
        }

        private void AnalyzeData()
        {

            //Collect checkers(including history data), send them to the processor to process the data inside
            if (m_DataProcessor.RunProcessorJobs(m_DataCollector.GetCounters()))
            {
                StopService();
            }
        }

        private void StopService()
        {
            // Collection stops before the command is routed, so the loop takes no sample while the
            // service shuts down.
            this.StopDataCollection();
            var stopCommandParam = m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.StopServiceCommand);
            m_CommandRouter.Execute(stopCommandParam); //Stop operation generic command resolves all stop routing
        }

        public void Dispose()
        {
            if (m_DataCollector != null)
            {
                m_DataCollector.Dispose();
                m_DataCollector = null;
            }

            if (m_DataProcessor != null)
            {
                m_DataProcessor.Dispose();
                m_DataProcessor = null;
            }
            m_Logger = null;
            m_Settings = null;
            // With the token source gone, this instance cannot be started again;
            // PerformanceMonitorManager resolves a new manager after disposing one.
            m_TokenSource.Dispose();
            m_TokenSource = null;
        }

        public void Attach(IObserver observer)
        {
            Observers.Add(observer);
        }

        public void Detach(IObserver observer)
        {
            Observers.Remove(observer);
        }
        /// <summary>
        /// This method is called when a monitor service is not stopped, but dependencies are dead.
        /// </summary>
        public void Notify()
        {
            foreach (IObserver item in Observers)
            {
                item.Update();
            }
        }
    }
}
