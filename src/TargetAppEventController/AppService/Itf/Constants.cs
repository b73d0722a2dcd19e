/*
 * Holds one shared static name string for the target app event controller component.
 */
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public class Constants
    {
        public static string TargetAppEventControllerComponent = "TargetAppEventControllerComponent";
    }
}
