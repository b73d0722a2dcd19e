/*
 * Keeps one command per identifier in a dictionary guarded by a lock on that dictionary. It also
 * creates parameter objects that carry an id, an input and an output between the caller and the
 * command.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.CommandFramework
{
    /// <summary>
    /// Routes command params to the command registered for their id; an id without command does nothing.
    /// </summary>
    internal class CommandRouter : ICommandRouter
    {
        private readonly IDictionary<TcCommandIdentifiers, ITcCommand> m_Commands = new Dictionary<TcCommandIdentifiers, ITcCommand>();

        public void Add(ITcCommand command)
        {
            lock (m_Commands)
            {
                // Indexer assignment overwrites, so adding a second command for an id replaces the
                // first instead of throwing.
                m_Commands[command.CommandId] = command;
            }
        }

        public ICommandParams CreateCommandParam(TcCommandIdentifiers commandId)
        {
            return new CommandParams(commandId);
        }

        public void Execute(ICommandParams commandParam)
        {
            ITcCommand command;
            lock (m_Commands)
            {
                m_Commands.TryGetValue(commandParam.CommandId, out command);
            }
            // Only the lookup is locked and the command runs outside the lock, so a slow command
            // doesn't block Add or Remove, and a command removed meanwhile still runs this once.
            command?.Execute(commandParam);
        }

        public void Remove(TcCommandIdentifiers commandId)
        {
            lock (m_Commands)
            {
                // Removing an id that has no command does nothing.
                m_Commands.Remove(commandId);
            }
        }

        private class CommandParams : ICommandParams
        {
            public CommandParams(TcCommandIdentifiers commandId)
            {
                CommandId = commandId;
            }

            public TcCommandIdentifiers CommandId { get; private set; }

            public object InputParam { get; set; }

            public object OutputValue { get; set; }
        }
    }
}
