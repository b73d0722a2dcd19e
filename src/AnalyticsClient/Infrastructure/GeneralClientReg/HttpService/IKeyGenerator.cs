/*
 * Declares one operation that turns an input string into a hash string.
 */
namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    internal interface IKeyGenerator
    {
        string GetHashString(string inputString);
    }
}
