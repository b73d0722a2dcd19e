/*
 * Starts the transfer controller in drain mode. This happens only when the command's input, as a
 * string, equals the StartOnlyIfOfflineDataAvailable constant and stored records exist. On a
 * background task it first routes a stop command and then starts the controller with
 * stopAfterAllDataIsSent set, so the controller stops itself once the store is empty.
 */
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.CommandFramework;
using System.Threading.Tasks;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Command
{
    internal class StartDataTransferControllingCommand : ITcCommand
    {
        public TcCommandIdentifiers CommandId { get; private set; }

        public StartDataTransferControllingCommand(ITransferController transferController, ICommandRouter commandRouter)
        {
            m_TransferController = transferController;
            m_CommandRouter = commandRouter;
            CommandId = TcCommandIdentifiers.StartDataTransferControllingCommand;
        }

        public void Execute(ICommandParams commandParam)
        {
            // A null input, any other input value or an empty store makes the command do nothing.
            if (commandParam.InputParam != null && commandParam.InputParam.ToString() == Communication.Itf.Constants.StartOnlyIfOfflineDataAvailable && m_TransferController.OfflineDataAvailableToBeSent())
            {
                Task.Factory.StartNew(() =>
                {
                    // The stop command is routed before Start so that an earlier run's checking
                    // and event subscriptions are torn down before Start sets them up again.
                    m_CommandRouter.Execute(m_CommandRouter.CreateCommandParam(TcCommandIdentifiers.StopDataTransferControllingCommand));
                    m_TransferController.Start(stopAfterAllDataIsSent: true);
                });
            }
        }

        private ITransferController m_TransferController;
        private ICommandRouter m_CommandRouter;
    }
}
