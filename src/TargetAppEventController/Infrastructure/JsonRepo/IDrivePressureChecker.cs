/*
 * Checks free space before writing and enforces the log file size limit.
 */
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo
{
    internal interface IDrivePressureChecker
    {
        bool CheckFileAvailability();
        void CheckFileLimitAndHandle();
    }
}
