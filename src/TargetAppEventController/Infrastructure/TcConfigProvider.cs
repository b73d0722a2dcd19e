/*
 * Loads a flat JSON object of string settings from the _Meta folder beside the executing assembly
 * and serves values by key.
 */
using Newtonsoft.Json;
using Ninject;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure
{
    internal class TcConfigProvider : ITcConfigProvider, IInitializable
    {
        IDictionary<string, string> m_Settings;

        public void Initialize(string configName)
        {
            string confFile = Path.Combine(Path.Combine(Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath), "_Meta"), configName);
            string json = File.ReadAllText(confFile);
            m_Settings = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        }

        public string Get(string name)
        {
            if (m_Settings.TryGetValue(name, out string value))
            {
                return value;
            }
            // A missing key yields an empty string rather than an exception; Get throws if called
            // before Initialize, as only Initialize sets the settings.
            return "";
        }

        // Interface Initializable implementation
        public void Initialize()
        {
            // Ninject calls this parameterless overload on activation.
            Initialize("TcConfig.json");
        }
    }
}
