using Microsoft.Win32;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    /// <summary>
    /// Every member takes the hive and path per call instead of holding them, so one handler serves
    /// all hives. Writes and deletes report success as bool.
    /// </summary>
    internal interface IRegistryKeyHandler
    {
        /// <summary>
        /// Creates registery entry
        /// </summary>
        bool CreateEntry(RegistryLocation location, string path, string name, string value);
        /// <summary>
        /// Deletes registery entry
        /// </summary>
        bool DeleteEntry(RegistryLocation location, string path);
        /// <summary>
        /// Gets Key data
        /// </summary>
        /// <returns>String data</returns>
        string GetKeyValue(RegistryLocation location, string path, string name);
        /// <summary>
        /// Gets Keys
        /// </summary>
        IEnumerable<RegistryKey> GetSubKeys(RegistryLocation location, string path);
    }
}
