/*
 * Holds string constants; the first six are keys naming event attributes such as event name,
 * provider, process ID and timestamp.
 */
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public class TargetAppEventAttributes
    {
        public const string EventName = "event";
        public const string ProviderName = "eventSource";
        public const string ProjectID = "projectId";
        public const string ProcessID = "processId";
        public const string ProjectGuid = "projectGuid";
        public const string Timestamp = "timestamp";
        /// <summary>
        /// These last two name particular event sources, not attribute keys.
        /// </summary>
        public const string TargetApplicationProjectEventSource = "TargetApplicationProjectEventSource";
        public const string CommandProcessorEventSource = "CommandProcessorEventSource";
    }
}
