/*
 * One precondition the transfer controller checks before it sends data.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender
{
    public interface IDataSendCondition
    {
        bool ConditionMet();
    }
}
