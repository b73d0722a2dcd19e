/*
 * Handles a tracing setting change that arrives as text. The literal "Dispose" disposes the
 * tracing controller. Any other input is parsed as JSON, and its CommandId chooses one of two
 * actions: enable the listed event sources for a target app instance, or disable that instance's
 * providers. A message that fails to parse is dropped without logging. Every valid message is
 * logged, including one whose command id matches neither action.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;


namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Command
{
    class TargetAppTracingSettingChangedCommand : ITcCommand
    {
        private ITargetAppTracingController m_TargetAppTracingController;
        private ILogger m_Logger;

        public TargetAppTracingSettingChangedCommand(ITargetAppTracingController targetAppTracingController, ILogger logger)
        {
            CommandId = TcCommandIdentifiers.TargetAppTracingSettingChangedCommand;
            m_TargetAppTracingController = targetAppTracingController;
            m_Logger = logger;
        }

        public TcCommandIdentifiers CommandId { get; private set; }

        public void Execute(ICommandParams commandParam)
        {
            if (commandParam.InputParam == null)
            {
                // A null input throws before any parsing or dispatch takes place.
                throw new ArgumentNullException("TelemetryActivationCommand Execute");
            }

            // if the parameter is the string "Dispose" the dispose function is called
            if (commandParam.InputParam.ToString() =="Dispose")
            {
                m_TargetAppTracingController.Dispose();
                return;
            }

            MessageConverter messageConverter = new MessageConverter();

            MessageContainer messageContainer = messageConverter.Convert(commandParam.InputParam.ToString());
            if (messageContainer.IsValid)
            {

                string listOfProviders;
                // An enable message does nothing unless its Data contains an "eventSources" entry.
                if (messageContainer.CommandId == "tcTelemetryEnabled"
                    && messageContainer.Data.TryGetValue("eventSources", out listOfProviders))
                {
                    // Commas separate provider names, and surrounding spaces are kept. For
                    // example, "A,B" yields "A" and "B", while "A, B" yields "A" and " B".
                    m_TargetAppTracingController.EnableProvidersForTargetApp(listOfProviders.Split(','), messageContainer.TargetAppInstanceId);
                }

                if (messageContainer.CommandId == "tcTelemetryDisabled")
                {
                    m_TargetAppTracingController.DisableProvidersForTargetApp(messageContainer.TargetAppInstanceId);
                }
                // Logged for every valid message, whatever its CommandId.
                m_Logger.LogMessage("Pipe message processed:", Loglevel.Info, $"ProcessId:{messageContainer.TargetAppInstanceId} CommandId:{messageContainer.CommandId}");
            }

        }
    }
}
