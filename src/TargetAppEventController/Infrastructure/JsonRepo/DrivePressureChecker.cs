/*
 * Guards the JSON event log file against disk pressure: one check reports whether the drive still
 * has the configured free space before a write, the other deletes the file once its size on disk
 * exceeds the configured maximum. Both limits and the file path are fixed when the object is
 * built.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo
{
    internal class DrivePressureChecker : IDrivePressureChecker
    {
        string m_FileWithPath;
        long m_RequiredDriveFreeSpace;
        long m_MaxFileSize;

        ITcConfigProvider m_TcConfigProvider;
        IFileAccessHelper m_FileAccessHelper;

        public DrivePressureChecker(ITcConfigProvider tcConfigProvider, IFileAccessHelper fileAccessHelper)
        {
            m_TcConfigProvider = tcConfigProvider;
            m_FileAccessHelper = fileAccessHelper;

            m_FileWithPath = m_FileAccessHelper.GetFilePath() + m_FileAccessHelper.GetFileName();

            // Both limits are byte counts; long.Parse throws if a key is missing, since Get then
            // returns an empty string.
            m_MaxFileSize = long.Parse(m_TcConfigProvider.Get("DrivePressureMaxFileSize"));
            m_RequiredDriveFreeSpace = long.Parse(m_TcConfigProvider.Get("RequiredDriveFreeSpace"));
        }

        public bool CheckFileAvailability()
        {
            bool fileIsAvailable = true;

            if (FileSizeUtility.GetTotalFreeSpace(m_FileWithPath) < m_RequiredDriveFreeSpace)
            {
                fileIsAvailable = false;
            }

            return fileIsAvailable;
        }

        public void CheckFileLimitAndHandle()
        {
            if (FileSizeUtility.GetFileSizeOnDisk(m_FileWithPath) > m_MaxFileSize)
            {
                System.IO.File.Delete(m_FileWithPath);
            }
        }
    }
}
