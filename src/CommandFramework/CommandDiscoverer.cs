/*
 * Registers each given command with the injected router and returns that router, ready to dispatch
 * them.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.CommandFramework
{
    internal class CommandDiscoverer : ICommandDiscoverer
    {
        private ICommandRouter m_CommandRouter;

        public CommandDiscoverer(ICommandRouter commandRouter)
        {
            m_CommandRouter = commandRouter;
        }

        public ICommandRouter DiscoverAllCommand(IEnumerable<ITcCommand> tcCommands)
        {
            foreach (var command in tcCommands)
            {
                // A later command with the same CommandId replaces the earlier one.
                m_CommandRouter.Add(command);
            }
            return m_CommandRouter;
        }
    }
}
