/*
 * Switches transfer on or off from a boolean state. A true input routes a stop command and then
 * starts the controller in continuous mode, which keeps waiting when the store is empty; a false
 * input stops the controller. Unlike the start command, it runs on the caller's thread.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Command
{
    internal class TargetAppEventControllingStateModifiedCommand : ITcCommand
    {
        public TcCommandIdentifiers CommandId { get; private set; }

        public TargetAppEventControllingStateModifiedCommand(ITransferController transferController, ICommandRouter commandRouter)
        {
            m_TransferController = transferController;
            m_CommandRouter = commandRouter;
            CommandId = TcCommandIdentifiers.TargetAppEventControllingStateModifiedCommand;
        }

        public void Execute(ICommandParams commandParam)
        {
            // Convert.ToBoolean turns a null input into false, which stops the controller. A
            // string other than "true" or "false" (in any letter case) throws FormatException.
            if (System.Convert.ToBoolean(commandParam.InputParam))
            {
                m_CommandRouter.Execute(m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.StopDataTransferControllingCommand));
                m_TransferController.Start(stopAfterAllDataIsSent: false);
            }
            else
            {
                m_TransferController.Stop();
            }
        }

        private ITransferController m_TransferController;
        private ICommandRouter m_CommandRouter;
    }
}
