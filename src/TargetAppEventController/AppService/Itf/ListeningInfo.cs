/*
 * Carries one process ID, its provider names, and a flag telling whether this is an enabling
 * request.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf
{
    public class ListeningInfo
    {
        public int ProcessID { get; set; }

        public IEnumerable<string> ProviderNames { get; set; }

        public bool IsEnabling { get; set; }
    }
}
