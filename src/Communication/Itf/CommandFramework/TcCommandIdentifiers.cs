/*
 * Lists the identifiers that the command interfaces use to pick which command a parameter object
 * or router call targets.
 */
namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework
{
    /// <summary>
    /// Commands Identifiers
    /// </summary>
    public enum TcCommandIdentifiers
    {
        /// <summary>
        /// Zero is every unset identifier's default value, so it names an invalid command.
        /// </summary>
        InvalidCommand = 0,
        /// <summary>
        /// Members below count up implicitly, starting here at 1.
        /// </summary>
        TargetAppTracingSettingChangedCommand,
        StartExternalMessageServerCommand,
        StopExternalMessageServerCommand,
        StartDataTransferControllingCommand,
        StopDataTransferControllingCommand,
        RegisterClientCommand,
        StopServiceCommand,
        StartMonitoringCommand,
        ProxyDiscoveryCommand,
        TargetAppEventControllingStateModifiedCommand
    }
}
