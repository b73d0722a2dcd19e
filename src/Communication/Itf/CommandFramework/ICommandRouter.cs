namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework
{
    /// <summary>
    /// Add, Remove and CreateCommandParam work by TcCommandIdentifiers, so each id stands for one
    /// command.
    /// </summary>
    public interface ICommandRouter
    {
        /// <summary>
        /// add a command
        /// </summary>
        void Add(ITcCommand command);

        /// <summary>
        /// create a command params object
        /// </summary>
        ICommandParams CreateCommandParam(TcCommandIdentifiers commandId);

        /// <summary>
        /// Execute the command
        /// </summary>
        void Execute(ICommandParams commandParam);

        /// <summary>
        /// remove a command
        /// </summary>
        void Remove(TcCommandIdentifiers commandId);
    }
}
