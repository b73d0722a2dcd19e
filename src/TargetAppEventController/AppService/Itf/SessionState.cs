/*
 * Holds a result code that anyone can read but only ApplyResultCode can set; it starts at
 * default(T).
 */
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public class SessionState<T>
    {
        public T ResultCode { get; private set; }

        public void ApplyResultCode(T resultCode)
        {
            ResultCode = resultCode;
        }
    }
}
