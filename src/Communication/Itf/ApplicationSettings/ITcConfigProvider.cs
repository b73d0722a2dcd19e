/*
 * Declares a settings source loaded from a file and read by string key.
 */
namespace Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings
{
    public interface ITcConfigProvider
    {
        void Initialize(string fileName);

        string Get(string key);
    }
}
