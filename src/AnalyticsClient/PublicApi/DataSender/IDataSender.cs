using System.Collections.Generic;
using System.Threading.Tasks;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender
{
    /// <summary>
    /// Works on whole batches; the returned bool is the only result a caller gets.
    /// </summary>
    public interface IDataSender
    {
        /// <summary>
        /// Sends one batch of events, true if it was accepted
        /// </summary>
        Task<bool> SendData(IList<TargetApplicationEventDto> eventBatch);
    }
}
