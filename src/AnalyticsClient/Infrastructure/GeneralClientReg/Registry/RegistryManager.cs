using System;
using System.Collections.Generic;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using System.Linq;
using Microsoft.Win32;


namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    /// <summary>
    /// Maps RegData to value names under BaseRegistryPath in the selected hive, and reads per-user
    /// proxy settings from HKEY_USERS.
    /// </summary>
    class RegistryManager : IRegistryManager
    {
        public IRegistryParams RegistryParams { get; private set; }
        private IRegistryKeyHandler m_RegistryKeyHandler;
        private ILogger m_Logger;

        /// <summary>
        /// Per-user key holding session values such as USERNAME and USERDOMAIN.
        /// </summary>
        private static string s_UpnPath = "Volatile Environment";
        /// <summary>
        /// Relative to each user's hive root, not to CurrentUser.
        /// </summary>
        private static string s_SettingsPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";

        /// <summary>
        /// Constructor for RegistryManager object, stores the parameters, the key handler and the logger
        /// </summary>
        /// <param name="registryParams">Reference to the paramter object</param>
        /// <param name="registryKeyHandler">Key handler instance</param>
        /// <param name="logger">Logger instance</param>
        public RegistryManager(IRegistryParams registryParams, IRegistryKeyHandler registryKeyHandler, ILogger logger)
        {
            this.RegistryParams = registryParams;
            m_RegistryKeyHandler = registryKeyHandler;
            m_Logger = logger;
        }

        /// <summary>
        /// Changes the registry location
        /// </summary>
        /// <param name="location">Location enum value for which registry to change</param>
        public void ChangeRegistryLocation(RegistryLocation location)
        {
            // Affects every later call on this manager and anything else holding the same
            // RegistryParams instance.
            this.RegistryParams.RootRegistryHive = location;
        }

        /// <summary>
        /// Deletes the base node
        /// </summary>
        /// <returns>Whether the deletion was succesful or not</returns>
        public bool DeleteEntry()
        {
            // Removes the whole BaseRegistryPath subtree. The handler throws ArgumentException
            // when that path is a single top-level key name.
            return m_RegistryKeyHandler.DeleteEntry(this.RegistryParams.RootRegistryHive, this.RegistryParams.BaseRegistryPath);
        }

        /// <summary>
        /// Creates a registry entry in the base node under the key name belonging to the received entry type
        /// </summary>
        /// <param name="regData">Store location globally describing</param>
        /// <param name="value">Value to store there</param>
        /// <returns>Whether the save was successful or not</returns>
        public bool CreateEntry(RegData regData, string value)
        {
            // An unknown RegData yields a null value name, which the handler rejects with
            // ArgumentNullException.
            string key = RegDataToKeyString(regData);
            bool status = m_RegistryKeyHandler.CreateEntry(this.RegistryParams.RootRegistryHive, this.RegistryParams.BaseRegistryPath, key, value);
            if (status)
            {
                m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info,
                "Created registry entry: " + RegistryParams.BaseRegistryPath +
                ", keyName: " + key);
            }
            return status;
        }

        /// <summary>
        /// Gets the value of a specific entry from the base node
        /// </summary>
        /// <param name="regData">Which entry type to get a value from</param>
        /// <returns>Returns the requested value</returns>
        public string GetValue(RegData regData)
        {
            string keyName = RegDataToKeyString(regData);
            return m_RegistryKeyHandler.GetKeyValue(this.RegistryParams.RootRegistryHive, this.RegistryParams.BaseRegistryPath, keyName);
        }


        public IEnumerable<ProxySettings> GetProxySettings()
        {
            // Walks every user hive loaded under HKEY_USERS, not only the current user. A null
            // entry fails inside the per-user try block and is skipped.
            var users = m_RegistryKeyHandler.GetSubKeys(RegistryLocation.Users, null).ToList();

            List<ProxySettings> settings = new List<ProxySettings>();

            foreach (var userKey in users)
            {
                var result = GetProxySettings(userKey);
                if (result != null)
                {
                    result.Upn = GetUpn(userKey);
                    settings.Add(result);
                }
                // GetSubKeys hands the keys to the caller, so each one is closed here after use.
                userKey?.Close();
            }
            return settings;
        }

        private ProxySettings GetProxySettings(Microsoft.Win32.RegistryKey userKey)
        {
            try
            {
                using var settings = userKey.OpenSubKey(s_SettingsPath);
                // Only users whose settings hold a ProxyServer value are reported. ProxyEnable
                // defaults to 0 (false) and ProxyOverride to empty.
                if ((settings != null) && (settings.GetValueNames().Contains("ProxyServer")))
                {
                    // The int cast expects a DWORD. Any other stored type throws, so the error is
                    // logged and that user is skipped.
                    var proxyEnable = Convert.ToBoolean((int)settings.GetValue("ProxyEnable", 0));
                    var proxyServer = settings.GetValue("ProxyServer") as string;
                    var proxyOverride = settings.GetValue("ProxyOverride", string.Empty) as string;

                    return new ProxySettings(proxyEnable, proxyServer, proxyOverride);
                }
            }
            catch (Exception ex)
            {
                // Logged at Info and swallowed, so one unreadable user does not stop the loop.
                m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info, $"{ex.Message} : {ex.StackTrace}");
            }
            return null;
        }

        private string GetUpn(RegistryKey userKey)
        {
            string upn = string.Empty;

            try
            {
                using var volatileEnvironmentKey = userKey.OpenSubKey(s_UpnPath);

                if (volatileEnvironmentKey != null)
                {
                    var valueNames = volatileEnvironmentKey.GetValueNames();

                    if (valueNames != null &&
                        valueNames.Contains("USERNAME") &&
                        valueNames.Contains("USERDOMAIN"))
                    {
                        // USERNAME "user1" and USERDOMAIN "DOMAIN" give "user1@DOMAIN". If either
                        // value is missing, the result stays empty.
                        upn = $"{volatileEnvironmentKey.GetValue("USERNAME") as string}@" +
                              $"{volatileEnvironmentKey.GetValue("USERDOMAIN") as string}";
                    }
                }
            }
            catch (Exception ex)
            {
                m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info, $"{ex.Message} : {ex.StackTrace}");
            }

            return upn;
        }

        /// <summary>
        /// Converts the 3 enumerated values to specific string which are required by the Client to be
        /// </summary>
        /// <param name="regDataType">Which one of the 3 types you wish to stringify</param>
        /// <returns>The appropiate string</returns>
        private string RegDataToKeyString(RegData regDataType)
        {
            // These strings are the stored value names. Changing one leaves values written under
            // the old name unreadable.
            switch (regDataType)
            {
                case RegData.ClientID:
                    return "Client_ID";
                case RegData.QueuePath:
                    return "Queue_Path";
                case RegData.SASKey:
                    return "SAS_Key";
                default:
                    return null;
            }
        }

    }
}
