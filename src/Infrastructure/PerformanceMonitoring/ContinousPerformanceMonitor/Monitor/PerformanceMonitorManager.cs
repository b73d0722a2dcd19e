using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using Ninject;
using System;

/// <summary>
/// Entry point for memory leakage detection.
/// Present Use case is,
/// to provide way for detect when memory leakage happens
/// and after a certain time of exceeded usage it provides 
/// graceful shutdown the process.
/// </summary>
namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor
{
    /// <summary>
    /// Observes the data collector manager. Each Update replaces that manager with a fresh instance
    /// from the kernel and restarts collection.
    /// </summary>
    public class PerformanceMonitorManager : IObserver
    {
        private ILogger m_Logger;
        private IDataCollectorManager m_Manager;
        private IKernel m_Kernel;
        /// <summary>
        /// Starting at 1 makes the first restart log as "1. time". With the maximum of 5, at most
        /// five restarts happen and later Updates do nothing.
        /// </summary>
        private int m_CurrentRestartCount = 1;
        private const int c_MaxRestartCount = 5;

        public PerformanceMonitorManager(ILogger logger, IDataCollectorManager manager, IKernel kernel)
        {
            this.m_Kernel = kernel;
            this.m_Manager = manager;
            this.m_Logger = logger;
            this.m_Manager.Attach(this);
        }

        public void Update()
        {
            if (m_CurrentRestartCount <= c_MaxRestartCount)
            {
                m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Warning, string.Format("Performance monitor is restarting for the {0}. time!", m_CurrentRestartCount));
                // The old manager is disposed before the new one is resolved. The new instance
                // must be attached again, because the earlier Attach went to the disposed one.
                m_Manager.Dispose();
                m_Manager = m_Kernel.Get<IDataCollectorManager>();
                this.m_Manager.Attach(this);
                Start();
                m_CurrentRestartCount++;
            }
        }

        public void Start()
        {
            m_Manager.StartDataCollection();
        }

        public void Stop()
        {
            m_Manager.StopDataCollection();
        }
    }
}
