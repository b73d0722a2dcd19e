/*
 * Contract for starting and stopping the intake of external messages.
 */
namespace Siemens.Welrator.TelemetryConnector.Infrastructure.ExternalMessageServer.Itf
{
    public interface ITcMessageGateHandler
    {
        void StopMessageListening();

        void StartMessageListening();
    }
}
