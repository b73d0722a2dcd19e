/*
 * Tracks registered process and provider pairs so that a given provider and process ID can be
 * checked against the catalog.
 */
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public interface IListeningCatalog
    {
        void InitCatalog();

        void CleanCatalog();

        void RegisterItem(ListeningInfo listeningInfo);

        bool CheckProcessAndProviderByCatalog(string provider, int processID);
    }
}
