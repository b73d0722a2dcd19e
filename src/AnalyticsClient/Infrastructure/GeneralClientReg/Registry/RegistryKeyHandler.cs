using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Win32;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    /// <summary>
    /// Adds argument checks and delete rules on top of IRegistrySource, which does the raw registry
    /// access.
    /// </summary>
    [ExcludeFromCodeCoverage]
    class RegistryKeyHandler : IRegistryKeyHandler
    {
        private IRegistrySource m_RegistrySource;
        public RegistryKeyHandler(IRegistrySource registrySource)
        {
            m_RegistrySource = registrySource;
        }

        /// <summary>
        /// Gets a specific registry key vaule
        /// </summary>
        /// <param name="location">Registry location</param>
        /// <param name="path">Where the requested key is at</param>
        /// <param name="name">Name of the requested key</param>
        /// <returns>The requested value</returns>
        public string GetKeyValue(RegistryLocation location, string path, string name)
        {
            // Empty strings are also rejected, with ArgumentNullException.
            if (string.IsNullOrEmpty(path) ||
                string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException();
            }
            RegistryKey rootReg = m_RegistrySource.GetRootKey(location);
            // A missing key returns null instead of throwing. A value that exists but is not a
            // string also returns null through the as-cast.
            if (m_RegistrySource.KeyExists(rootReg, path))
            {
                using RegistryKey key = m_RegistrySource.OpenKey(rootReg, path);
                return key.GetValue(name) as string;
            }
            return null;
        }

        /// <summary>
        /// Deletes the entry at the specified location
        /// </summary>
        /// <param name="location">Registry location</param>
        /// <param name="path">Entry path to delete</param>
        /// <returns>Whether the delete was succesful or not</returns>
        public bool DeleteEntry(RegistryLocation location, string path)
        {
            // Refuses a path that names a single key directly under the hive, so a whole top-level
            // branch cannot be removed through here.
            if (!Deletable(location, path))
            {
                throw new ArgumentException("The entry in the recieved path is not fun to delete!");
            }
            RegistryKey rootReg = m_RegistrySource.GetRootKey(location);
            if (rootReg == null)
            {
                return false;
            }
            // Any failure, including one RegistrySource logs and rethrows, becomes false.
            try
            {
                m_RegistrySource.DeleteKeyTree(rootReg, path);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates an entry in the specified location.
        /// Also creates the nesessary parent nodes if they're not present
        /// </summary>
        /// <param name="location">Registry Location</param>
        /// <param name="path">Subpath to the node which will store the value</param>
        /// <param name="name">Value name</param>
        /// <param name="value">Value to store</param>
        /// <returns>The status of the action</returns>
        public bool CreateEntry(RegistryLocation location, string path, string name, string value)
        {
            // An empty value is rejected too, so an empty string can never be stored.
            if (string.IsNullOrEmpty(path) ||
                string.IsNullOrEmpty(value) ||
                string.IsNullOrEmpty(name)) // No value or path is specified
            {
                throw new ArgumentNullException();
            }

            RegistryKey rootReg = m_RegistrySource.GetRootKey(location);
            // Exceptions from key creation are not caught here and reach the caller. Only a null
            // result is turned into false.
            RegistryKey subKey = m_RegistrySource.CreateSubKey(rootReg, path);

            if (subKey == null)
            {
                // The key couldn't be created
                return false;
            }

            try
            {
                // The return value of SetValue is ignored. Only an exception counts as failure.
                m_RegistrySource.SetValue<string>(subKey,name,value);
            }
            catch (Exception)
            {
                // The subkey is closed on both the failure path and the success path.
                subKey.Close();
                return false;
            }
            subKey.Close();
            return true;
        }

        /// <summary>
        /// Returns null instead of throwing when creation fails.
        /// </summary>
        private RegistryKey CreateKey(RegistryLocation location, string subPath)
        {
            RegistryKey rootReg = m_RegistrySource.GetRootKey(location);
            try
            {
                RegistryKey subKey = m_RegistrySource.CreateSubKey(rootReg, subPath);
                rootReg.Close();
                return subKey;
            }
            catch (Exception)
            {
                return null;

            }
        }

        /// <summary>
        /// Gets all subkeys in the specifed registry key, if no path is recieved, then it searches in the root node
        /// </summary>
        /// <param name="location">Registry location</param>
        /// <param name="path">Node path which subkeys we need</param>
        /// <returns>The list of subkeys</returns>
        public IEnumerable<RegistryKey> GetSubKeys(RegistryLocation location, string path)
        {
            RegistryKey rootReg = m_RegistrySource.GetRootKey(location);
            List<RegistryKey> subKeys = new List<RegistryKey>();

            string[] subKeyNames;

            if (string.IsNullOrEmpty(path))
            {
                subKeyNames = rootReg.GetSubKeyNames();
            }
            else
            {
                rootReg = m_RegistrySource.OpenKey(rootReg, path);
                subKeyNames = rootReg.GetSubKeyNames();
            }

            foreach (string keyName in subKeyNames)
            {
                subKeys.Add(rootReg.OpenSubKey(keyName));
            }
            // Only the key opened for the path is closed. The hive root from GetRootKey stays
            // open.
            if (!string.IsNullOrEmpty(path))
            {
                rootReg.Close();
            }
            return subKeys;
        }

        /// <summary>
        /// The comparison ignores case, and empty segments are dropped. "\Software\" therefore
        /// counts as the single segment "Software" and is refused, while "Software\Vendor" passes.
        /// </summary>
        private bool Deletable(RegistryLocation location, string path)
        {
            List<string> listOfRootKeys = new List<string>(m_RegistrySource.GetRootKey(location).GetSubKeyNames());
            List<string> pathElements = new List<string>(path.Split('\\'));
            listOfRootKeys = listOfRootKeys.Select(node => { return node.ToLower(); }).ToList<string>();
            pathElements.RemoveAll(node => { return node == string.Empty; });
            if (pathElements.Count == 1 && listOfRootKeys.Contains(pathElements[0].ToLower()))
            {
                return false;
            }
            return true;
        }
    }
}
