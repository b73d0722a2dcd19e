/*
 * Records which provider names are being listened to for each process id. Callers can then ask
 * whether a given provider is enabled for a given process. Registrations take effect only after
 * InitCatalog and are silently ignored otherwise. CleanCatalog empties the catalog, drops the
 * dictionary and returns to the not-ready state. An enabling registration replaces the process's
 * provider set, and a disabling one removes the process.
 */
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using System;
using System.Collections.Generic;


namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Controller
{
    class ListeningCatalog : IListeningCatalog
    {
        /// <summary>
        /// Gates RegisterItem, so registrations made before InitCatalog or after CleanCatalog are
        /// lost rather than queued.
        /// </summary>
        private bool m_IsReady = false;

        /// <summary>
        /// Gets the container with the target apps and their providers
        /// </summary>
        private IDictionary<int, HashSet<string>> m_TargetAppsWithProviders;

        public void RegisterItem(ListeningInfo listeningInfo)
        {
            if (m_IsReady)
            {
                RegisterItemInternal(listeningInfo);
            }
        }

        public void InitCatalog()
        {
            m_TargetAppsWithProviders = new Dictionary<int, HashSet<string>>();
            m_IsReady = true;
        }

        public void CleanCatalog()
        {
            m_IsReady = false;
            if (m_TargetAppsWithProviders != null)
            {
                m_TargetAppsWithProviders.Clear();
                m_TargetAppsWithProviders = null;
            }
        }

        /// <summary>
        /// Requires InitCatalog to have run, because the dictionary is used directly. Example:
        /// after process 42 is registered with "A" and "B", ("A", 42) gives true, while ("C", 42)
        /// and ("A", 7) give false.
        /// </summary>
        public bool CheckProcessAndProviderByCatalog(string provider, int processID)
        {
            HashSet<string> listOfProviders;
            if(m_TargetAppsWithProviders.TryGetValue(processID,out listOfProviders) && listOfProviders.Contains(provider))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void RegisterItemInternal(ListeningInfo listeningInfo)
        {
            if (listeningInfo == null)
            {
                throw new ArgumentNullException(nameof(listeningInfo));
            }

            if (listeningInfo.IsEnabling)
            {
                HashSet<string> existingListeningInfo;
                if (!m_TargetAppsWithProviders.TryGetValue(listeningInfo.ProcessID, out existingListeningInfo))
                {
                    // Building a HashSet from the names collapses duplicates, so "A,A" is stored
                    // as a single "A".
                    m_TargetAppsWithProviders.Add(listeningInfo.ProcessID, new HashSet<string>(listeningInfo.ProviderNames));
                }
                else
                {
                    // overwrites with new list of providernames
                    m_TargetAppsWithProviders[listeningInfo.ProcessID] = new HashSet<string>(listeningInfo.ProviderNames);
                }
            }
            else
            {
                // Removing a process id that is not present does nothing.
                m_TargetAppsWithProviders.Remove(listeningInfo.ProcessID);
            }
        }
    }
}
