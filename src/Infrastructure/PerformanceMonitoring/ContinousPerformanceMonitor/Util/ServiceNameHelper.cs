/*
 * Derives the executable name of a Windows service by asking WMI for the service's image path. The
 * service name is taken from the injected service at construction and must be non-empty. Every
 * read of ServiceName runs a fresh WMI query rather than caching the result.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Management;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util
{
    [ExcludeFromCodeCoverage]
    class ServiceNameHelper : IServiceNameHelper
    {
        private string m_ServiceName;
        public string ServiceName
        {
            get
            {
                return GetProcessNameFromServiceName();
            }
        }

        public ServiceNameHelper(IStoppableService service)
        {
            if (service == null || string.IsNullOrEmpty(service.ServiceName))
            {
                throw new ArgumentException("ServiceNameHelper Invalid service name.");
            }
            m_ServiceName = service.ServiceName;
        }

        private string GetProcessNameFromServiceName()
        {
            if (string.IsNullOrEmpty(m_ServiceName))
            {
                throw new ArgumentNullException("m_ServiceName", "No service name specified!");
            }
            // The name sits inside single quotes in a WMI object path, so backslashes and single
            // quotes are escaped first.
            string escapedServiceName = m_ServiceName.Replace("\\", "\\\\").Replace("'", "\\'");
            string serviceManagementObject = string.Format("Win32_Service.Name='{0}'", escapedServiceName);
            using (var mo = new ManagementObject(serviceManagementObject))
            {
                mo.Get();
                // PathName is stripped of surrounding double quotes and split on backslashes; a
                // quoted C:\Tools\Agent.exe yields the segments C:, Tools and Agent.exe.
                List<string> parts = new List<string>(mo["PathName"].ToString().Trim("\"".ToCharArray()).Split(
                    "\\".ToCharArray()));

                // Takes the first segment containing ".exe", matched case-sensitively; if none is
                // found, ArgumentNullException is thrown.
                string exeProcessName = parts.Find((el) =>
                {
                    return el.Contains(".exe");
                });
                if (string.IsNullOrEmpty(exeProcessName))
                {
                    throw new ArgumentNullException("processName", "No process found!");
                }

                // Cuts from the last dot onward, so Agent.exe returns Agent.
                return exeProcessName.Remove(exeProcessName.LastIndexOf('.'));
            }
        }
    }
}
