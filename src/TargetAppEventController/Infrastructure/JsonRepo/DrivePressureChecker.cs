using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo
{
    internal class DrivePressureChecker : IDrivePressureChecker
    {
        string m_FileWithPath;
        long m_RequiredDriveFreeSpace;
        long m_MaxFileSize;

        ITcConfigProvider m_TcConfigProvider;
        IFileAccessHelper m_FileaccessHelper;

        public DrivePressureChecker(ITcConfigProvider tcConfigProvider, IFileAccessHelper fileaccessHelper)
        {
            m_TcConfigProvider = tcConfigProvider;
            m_FileaccessHelper = fileaccessHelper;

            m_FileWithPath = m_FileaccessHelper.GetFilePath() + m_FileaccessHelper.GetFileName();

            m_MaxFileSize = long.Parse(m_TcConfigProvider.Get("DrivePressureMaxFileSize"));
            m_RequiredDriveFreeSpace = long.Parse(m_TcConfigProvider.Get("RequiredDriveFreeSpace"));
        }

        public bool CheckFileAvaibility()
        {
            bool fileIsAvaid = true;

            if (FileSizeUtility.GetTotalFreeSpace(m_FileWithPath) < m_RequiredDriveFreeSpace)
            {
                fileIsAvaid = false;
            }

            return fileIsAvaid;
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
