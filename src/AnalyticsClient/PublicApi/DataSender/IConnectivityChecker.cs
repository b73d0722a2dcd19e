/*
 * Checks connectivity between StartConnectionChecking and StopConnectionChecking, and reports the
 * result through ConnectionLost and ConnectionEstablished.
 */
using System;
using System.Threading.Tasks;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender
{
    public interface IConnectivityChecker
    {
        event EventHandler ConnectionLost;
        event EventHandler ConnectionEstablished;

        Task StartConnectionChecking();

        bool StopConnectionChecking();
    }
}
