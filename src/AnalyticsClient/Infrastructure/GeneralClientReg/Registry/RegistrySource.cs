using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{

    /// <summary>
    /// Thin layer over Microsoft.Win32. Null or empty arguments return null or false here, except
    /// in KeyExists and SetValue, which throw. Registry exceptions are logged and rethrown.
    /// </summary>
    [ExcludeFromCodeCoverage]
    class RegistrySource : IRegistrySource
    {
        private ILogger m_Logger;
        public RegistrySource(ILogger logger)
        {
            m_Logger = logger;
        }
        /// <summary>
        /// Tries to create a subkey given a path and a registry key object.
        /// </summary>
        /// <param name="rootKey">Root node from where to create the path</param>
        /// <param name="subPath">Subpath of the destinated key from the rootKey</param>
        /// <returns>A subkey in the form of a Registry key</returns>
        public RegistryKey CreateSubKey(RegistryKey rootKey, string subPath)
        {
            if (rootKey == null || string.IsNullOrEmpty(subPath))
            {
                return null;
            }
            try
            {
                // Opens the key for writing if it exists, creating any missing intermediate keys.
                // The caller owns the returned key and must close it.
                return rootKey.CreateSubKey(subPath);
            }
            catch (Exception e)
            {
                m_Logger.LogMessage(Constants.ClientRegComponent,Loglevel.Error,"Error during registry key creation: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Deletes the subtree given a path
        /// </summary>
        /// <param name="rootKey">Root node from which to delete</param>
        /// <param name="path">Path to the key that we should delete</param>
        /// <returns>Whether the action succeded or not</returns>
        public bool DeleteKeyTree(RegistryKey rootKey, string path)
        {
            // False comes only from this guard. Otherwise the result is true or an exception.
            if (rootKey == null || string.IsNullOrEmpty(path))
            {
                return false;
            }
            bool status = false;
            try
            {
                // Removes the key with all its subkeys and values. Throws ArgumentException when
                // the key does not exist.
                rootKey.DeleteSubKeyTree(path);
                status = true;
            }
            catch (Exception e)
            {
                m_Logger.LogMessage(Constants.ClientRegComponent,Loglevel.Error,"Error during registry key creation: " + e.ToString());
                throw;
            }
            return status;
        }

        /// <summary>
        /// Gets the requested Root Node
        /// </summary>
        /// <param name="location">Type of the requested node</param>
        /// <returns>The requested key</returns>
        public RegistryKey GetRootKey(RegistryLocation location)
        {
            // Predefined hive keys are static handles. An unknown location yields null, which the
            // other methods here treat as bad input.
            RegistryKey rootKey;
            switch (location)
            {
                case RegistryLocation.LocalMachine:
                    {
                        rootKey = Microsoft.Win32.Registry.LocalMachine;
                        break;
                    }
                case RegistryLocation.CurrentUser:
                    {
                        rootKey = Microsoft.Win32.Registry.CurrentUser;
                        break;
                    }
                case RegistryLocation.Users:
                    {
                        rootKey = Microsoft.Win32.Registry.Users;
                        break;
                    }
                default:
                    {
                        rootKey = null;
                        break;
                    }
            }
            return rootKey;
        }

        /// <summary>
        /// Checks if a specified key exists or not at the specifed rootKey location
        /// </summary>
        /// <param name="rootKey">Root key where the search for the childKey begins</param>
        /// <param name="searchedChildKeyPath">In what path we're searching from the rootKey</param>
        /// <returns>Whether the key exists or not</returns>
        public bool KeyExists(RegistryKey rootKey, string searchedChildKeyPath)
        {
            if (searchedChildKeyPath == null || rootKey == null)
            {
                // Unlike OpenKey and CreateSubKey, null arguments throw here instead of returning
                // a default.
                throw new ArgumentNullException();
            }
            RegistryKey searchedChildKey;
            try
            {
                searchedChildKey = rootKey.OpenSubKey(searchedChildKeyPath);
            }
            catch (Exception e)
            {
                m_Logger.LogMessage(Constants.ClientRegComponent,Loglevel.Error,"Error during registry key creation: " + e.ToString());
                throw;
            }

            // The key is opened only to test existence and is closed at once. A key that cannot be
            // read throws instead of returning false.
            searchedChildKey?.Close();
            return searchedChildKey != null;
        }

        /// <summary>
        /// Tries to open a specified child key given the rootKey and the childKeyPath
        /// </summary>
        /// <param name="rootKey">Root key where the search for the childKey begins</param>
        /// <param name="childKeyPath">In what path we're searching from the rootKey</param>
        /// <returns>The found key, null if not found</returns>
        public RegistryKey OpenKey(RegistryKey rootKey, string childKeyPath)
        {
            if (rootKey == null || string.IsNullOrEmpty(childKeyPath))
            {
                return null;
            }
            try
            {
                // Opens read-only and returns null when the key is missing. The caller owns the
                // returned key.
                return rootKey.OpenSubKey(childKeyPath);
            }
            catch (Exception e)
            {
                m_Logger.LogMessage(Constants.ClientRegComponent,Loglevel.Error,"Error during registry key creation: " + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Sets the value of a key, whether that key exists or not
        /// </summary>
        /// <typeparam name="T">This can be multiple different structures, mainly the ones standing in the registry</typeparam>
        /// <param name="key">Key to update with the new value</param>
        /// <param name="propertyName">Name of the value</param>
        /// <param name="value">Value to store</param>
        /// <returns>Whether the action succeded or not</returns>
        public bool SetValue<T>(RegistryKey key, string propertyName, T value)
        {
            if (key == null ||
                string.IsNullOrEmpty(propertyName) ||
                value == null)
            {
                throw new ArgumentNullException();
            }
            // The method never returns false. It returns true or throws.
            bool status = false;
            try
            {
                // The stored kind follows the runtime type: a string becomes REG_SZ and an int
                // becomes REG_DWORD. The key must have been opened writable, as CreateSubKey does.
                key.SetValue(propertyName, value);
                status = true;
            }
            catch (Exception e)
            {
                m_Logger.LogMessage(Constants.ClientRegComponent,Loglevel.Error,"Error during registry key creation: " + e.ToString());
                throw;
            }
            return status;
        }
    }
}
