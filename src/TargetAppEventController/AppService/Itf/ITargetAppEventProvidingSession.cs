/*
 * Describes one numbered session in which providers are enabled one at a time by name and then
 * disabled together.
 */
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface ITargetAppEventProvidingSession
    {
        int SessionID { get; }
        EnableTargetAppEventProvidingResultCode EnableProvider(string provider);
        bool DisableProviders();
    }
}
