/*
 * Declares the low-level registry steps: resolve a root key from a RegistryLocation, then create,
 * open, check or delete child keys beneath a parent key, and set a typed value on a key, with the
 * delete, existence and set calls returning a bool.
 */
using Microsoft.Win32;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    /// <summary>
    /// Interface wrapping MICROSOFT RegistryKey class, abstracted for earch for testing
    /// </summary>
    internal interface IRegistrySource
    {
        RegistryKey GetRootKey(RegistryLocation location);
        RegistryKey CreateSubKey(RegistryKey parentKey, string subPath);
        RegistryKey OpenKey(RegistryKey parentKey, string childKeyPath);
        bool DeleteKeyTree(RegistryKey parentKey, string path);
        bool KeyExists(RegistryKey rootKey, string searchedChildKeyPath);
        bool SetValue<T>(RegistryKey key, string propertyName, T value);
    }
}
