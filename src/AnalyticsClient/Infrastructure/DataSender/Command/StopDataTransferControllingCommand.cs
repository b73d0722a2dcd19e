/*
 * Stops the transfer controller regardless of the command parameter; Stop returns at once if the
 * controller is not running.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Command
{
    internal class StopDataTransferControllingCommand : ITcCommand
    {
        public TcCommandIdentifiers CommandId { get; private set; }

        public StopDataTransferControllingCommand(ITransferController transferController)
        {
            m_TransferController = transferController;
            CommandId = TcCommandIdentifiers.StopDataTransferControllingCommand;
        }

        public void Execute(ICommandParams commandParam)
        {
            m_TransferController.Stop();
        }

        private ITransferController m_TransferController;
    }
}
