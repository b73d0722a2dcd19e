namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor
{
    /// <summary>
    /// interface to be implemented for services which can be stopped
    /// with method InitiateStop
    /// </summary>
    public interface IStoppableService
    {
        /// <summary>
        /// service name
        /// </summary>
        string ServiceName { get; }

        /// <summary>
        /// initiate to stop
        /// </summary>
        void InitiateStop();
    }
}
