/*
 * Contract for queueing text messages to be handled between Start and Stop.
 */
namespace Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.Itf
{
    public interface ITcMessageProcessor
    {
        void Start();
        
        void Stop();

        void AddItemToProcess(string message);
    }
}
