/*
 * Locates the JSON event log: the folder lies under the common application data directory and is
 * created on first request, and the file name is constant. Callers join the two by plain string
 * concatenation.
 */
using System;
using System.IO;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo
{
    internal class FileAccessHelper: IFileAccessHelper
    {
        public string GetFilePath()
        {
            string path = JsonEventLogFolder();
            if (TryCreateDir(path) == false)
            {
                // Any of the three caught creation failures ends up here, turning a denied or
                // unusable folder into an exception for the caller.
                throw new InvalidProgramException("No access to local file system! Application is closing");
            }
            return path;
        }

        public string GetFileName()
        {
            return JsonEventLogFile();
        }

        /// <summary>
        /// Try to create the given Path. This method will return false, if the path is not acceptable, e.g writing rights.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private bool TryCreateDir(string path)
        {
            bool retVal = true;
            // An existing folder is returned as usable without checking write access.
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (UnauthorizedAccessException)
                {
                    retVal = false;
                }
                catch (IOException)
                {
                    retVal = false;
                }
                catch (NotSupportedException)
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        private string JsonEventLogFolder()
        {
            // The trailing separator matters because GetFilePath and GetFileName are concatenated
            // without Path.Combine to form the full file path.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Siemens\\Automation\\TelemetryConnector\\");
        }

        private string JsonEventLogFile()
        {
            return "TcJsonLog.json";
        }
    }
}
