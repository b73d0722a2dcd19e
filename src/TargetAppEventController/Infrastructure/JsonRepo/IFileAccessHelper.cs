/*
 * Supplies the event log folder and file name, joined by callers.
 */
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo
{
    internal interface IFileAccessHelper
    {
        string GetFileName();
        string GetFilePath();
    }
}
