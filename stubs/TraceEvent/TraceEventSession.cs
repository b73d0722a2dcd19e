// Stand-in for Microsoft.Diagnostics.Tracing.TraceEvent off Windows, where ETW does not exist.
// A session receives the events that local target applications send to it, one JSON datagram each
// on the loopback UDP port LoopbackTransport.Port:
//   {"ProviderName":"..","EventName":"..","ProcessID":1234,"TimeStamp":"<ISO 8601>","Payload":{"name":value,..}}
// and, while Source.Process() runs, raises Source.Dynamic.All for those of providers enabled in it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Diagnostics.Tracing.Parsers;
using Microsoft.Diagnostics.Tracing.Session;
using Newtonsoft.Json.Linq;

namespace Microsoft.Diagnostics.Tracing.Session
{
    public static class LoopbackTransport
    {
        public const int Port = 47011;
    }

    public class TraceEventSession : IDisposable
    {
        private readonly HashSet<string> m_EnabledProviders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The session name is ignored, and a second session in any process fails because each
        /// binds the same loopback port, whereas ETW tells sessions apart by name.
        /// </summary>
        public TraceEventSession(string sessionName)
        {
            Source = new ETWTraceEventSource(new UdpClient(new IPEndPoint(IPAddress.Loopback, LoopbackTransport.Port)), IsEnabled);
        }

        public ETWTraceEventSource Source { get; private set; }

        /// <summary>
        /// TraceEvent's EnableProvider returns whether the provider was already enabled and accepts
        /// level and keyword filters; this one returns nothing and takes only the name.
        /// </summary>
        public void EnableProvider(string providerName)
        {
            lock (m_EnabledProviders)
            {
                m_EnabledProviders.Add(providerName);
            }
        }

        public void DisableProvider(string providerName)
        {
            lock (m_EnabledProviders)
            {
                m_EnabledProviders.Remove(providerName);
            }
        }

        public void Dispose()
        {
            Source.StopProcessing();
        }

        private bool IsEnabled(string providerName)
        {
            lock (m_EnabledProviders)
            {
                return m_EnabledProviders.Contains(providerName);
            }
        }
    }
}

namespace Microsoft.Diagnostics.Tracing.Parsers
{
    public class DynamicTraceEventParser
    {
        public event Action<TraceEvent> All;

        internal void Raise(TraceEvent traceEvent)
        {
            All?.Invoke(traceEvent);
        }
    }
}

namespace Microsoft.Diagnostics.Tracing
{
    public class ETWTraceEventSource
    {
        private readonly UdpClient m_Client;
        private readonly Func<string, bool> m_IsEnabled;
        private volatile bool m_Stopped;

        internal ETWTraceEventSource(UdpClient client, Func<string, bool> isEnabled)
        {
            m_Client = client;
            m_IsEnabled = isEnabled;
            Dynamic = new DynamicTraceEventParser();
        }

        public DynamicTraceEventParser Dynamic { get; private set; }

        /// <summary>
        /// Delivers the received events until StopProcessing is called.
        /// </summary>
        public void Process()
        {
            var sender = new IPEndPoint(IPAddress.Any, 0);
            while (!m_Stopped)
            {
                byte[] datagram;
                try
                {
                    datagram = m_Client.Receive(ref sender);
                }
                catch (Exception) when (m_Stopped)
                {
                    return;
                }

                TraceEvent traceEvent = TraceEvent.Parse(datagram);
                if (traceEvent != null && m_IsEnabled(traceEvent.ProviderName))
                {
                    Dynamic.Raise(traceEvent);
                }
            }
        }

        public void StopProcessing()
        {
            m_Stopped = true;
            m_Client.Close();
        }
    }

    public class TraceEvent
    {
        private readonly JObject m_Payload;

        private TraceEvent(JObject datagram)
        {
            ProviderName = (string)datagram["ProviderName"];
            EventName = (string)datagram["EventName"];
            ProcessID = (int)datagram["ProcessID"];
            TimeStamp = (DateTime)datagram["TimeStamp"];
            m_Payload = datagram["Payload"] as JObject ?? new JObject();
        }

        public DateTime TimeStamp { get; private set; }
        public int ProcessID { get; private set; }
        public string ProviderName { get; private set; }
        public string EventName { get; private set; }
        public string[] PayloadNames => m_Payload.Properties().Select(p => p.Name).ToArray();

        public object PayloadByName(string propertyName)
        {
            return (m_Payload[propertyName] as JValue)?.Value;
        }

        /// <summary>
        /// The event a datagram holds, null if it holds none.
        /// </summary>
        internal static TraceEvent Parse(byte[] datagram)
        {
            try
            {
                return new TraceEvent(JObject.Parse(Encoding.UTF8.GetString(datagram)));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
