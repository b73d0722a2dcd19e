namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework
{
    /// <summary>
    /// Execute returns void, so any result goes back through commandParam.OutputValue.
    /// </summary>
    public interface ITcCommand
    {
        /// <summary>
        /// command id
        /// </summary>
        TcCommandIdentifiers CommandId { get; }

        /// <summary>
        /// execute the command
        /// </summary>
        /// <param name="commandParam">command params object</param>
        void Execute(ICommandParams commandParam);
    }
}
