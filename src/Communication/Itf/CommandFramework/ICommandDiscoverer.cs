using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework
{
    /// <summary>
    /// Builds one router from the given commands, which the router then reaches by their CommandId.
    /// </summary>
    public interface ICommandDiscoverer
    {
        /// <summary>
        /// discover all commands
        /// </summary>
        /// <param name="tcCommands">telemetry connector commands</param>
        /// <returns>command router object</returns>
        ICommandRouter DiscoverAllCommand(IEnumerable<ITcCommand> tcCommands);
    }
}
