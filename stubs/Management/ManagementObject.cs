// Stand-in for WMI's System.Management off Windows (Mono's throws NotImplementedException).
// It answers only Win32_Service.Name='<service>': the running process whose command line runs
// <service>.exe (as mono-service does), reporting its PathName the way Mono names process
// instances in the Process performance counters: <pid>/<service>.exe.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObject : IDisposable
    {
        private readonly string m_Path;
        private readonly IDictionary<string, object> m_Properties = new Dictionary<string, object>();

        public ManagementObject(string path)
        {
            m_Path = path;
        }

        /// <summary>
        /// Only PathName exists, and only after Get succeeds; any other name, or a read before Get,
        /// throws KeyNotFoundException here, whereas the real class binds itself on first property
        /// access and reports an unknown property with a ManagementException.
        /// </summary>
        public object this[string propertyName] => m_Properties[propertyName];

        public void Get()
        {
            Match match = Regex.Match(m_Path, @"^Win32_Service\.Name='(.*)'$");
            if (!match.Success)
            {
                throw new ManagementException("Invalid object path");
            }

            string image = Regex.Replace(match.Groups[1].Value, @"\\(.)", "$1") + ".exe";
            int currentId = Process.GetCurrentProcess().Id;
            int? hostId = Directory.GetDirectories("/proc")
                .Select(dir => int.TryParse(Path.GetFileName(dir), out int id) ? id : -1)
                .Where(id => id > 0 && RunsImage(id, image))
                .OrderBy(id => id != currentId)
                .Cast<int?>()
                .FirstOrDefault();
            if (hostId == null)
            {
                throw new ManagementException("Not found");
            }

            m_Properties["PathName"] = hostId.Value + "/" + image;
        }

        public void Dispose()
        {
            m_Properties.Clear();
        }

        private static bool RunsImage(int processId, string image)
        {
            try
            {
                return File.ReadAllText("/proc/" + processId + "/cmdline").Split('\0')
                    .Any(argument => !argument.Any(char.IsWhiteSpace)
                                     && string.Equals(Path.GetFileName(argument), image, StringComparison.OrdinalIgnoreCase));
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
