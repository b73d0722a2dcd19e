namespace Siemens.Welrator.TelemetryConnector.Manager.TcServiceBase
{
    /// <summary>
    /// This interface is used to start/stop the communication between TCServiceBase and ITC.
    /// </summary>
    public interface ITelemetryConnectorManager
    {
        void Start();
        void Stop();
    }
}
