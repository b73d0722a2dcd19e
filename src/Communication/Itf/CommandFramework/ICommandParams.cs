namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework
{
    /// <summary>
    /// InputParam and OutputValue are untyped, so the command named by CommandId sets their meaning
    /// and callers must cast.
    /// </summary>
    public interface ICommandParams
    {
        /// <summary>
        /// command id
        /// </summary>
        TcCommandIdentifiers CommandId { get; }

        /// <summary>
        /// command input parameter
        /// </summary>
        object InputParam { get; set; }

        /// <summary>
        /// command output value
        /// </summary>
        object OutputValue { get; set; }
    }
}
