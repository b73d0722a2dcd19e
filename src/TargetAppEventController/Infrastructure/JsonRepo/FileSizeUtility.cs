/*
 * Measures a file's space on its volume and the free space left there, via Win32 calls and
 * DriveInfo, both starting from the root directory of the file path.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo
{
    static class FileSizeUtility
    {
        [DllImport("kernel32.dll")]
        static extern uint GetCompressedFileSizeW([In, MarshalAs(UnmanagedType.LPWStr)] string lpFileName,
           [Out, MarshalAs(UnmanagedType.U4)] out uint lpFileSizeHigh);
        [DllImport("kernel32.dll", SetLastError = true, PreserveSig = true)]
        static extern int GetDiskFreeSpaceW([In, MarshalAs(UnmanagedType.LPWStr)] string lpRootPathName,
           out uint lpSectorsPerCluster, out uint lpBytesPerSector, out uint lpNumberOfFreeClusters,
           out uint lpTotalNumberOfClusters);

        public static long GetFileSizeOnDisk(string fileWithPath)
        {
            var info = new FileInfo(fileWithPath);
            uint SectorsPerCluster, BytesPerSector;
            int result = GetDiskFreeSpaceW(info.Directory.Root.FullName, out SectorsPerCluster, out BytesPerSector, out _, out _);
            // GetDiskFreeSpaceW returns zero on failure; SetLastError lets Win32Exception pick up
            // the Win32 error code.
            if (result == 0) throw new Win32Exception();
            var clusterSize = SectorsPerCluster * BytesPerSector;
            uint sizeHigh;
            var sizeLow = GetCompressedFileSizeW(fileWithPath, out sizeHigh);
            // The API returns the high 32 bits through the out parameter and the low 32 bits as
            // its result.
            var size = (long)sizeHigh << 32 | sizeLow;
            // Rounds up to whole clusters: with 4096-byte clusters a 5000-byte file gives (5000 +
            // 4095) / 4096 * 4096 = 8192.
            return (size + clusterSize - 1) / clusterSize * clusterSize;
        }

        public static long GetTotalFreeSpace(string fileWithPath)
        {
            var info = new FileInfo(fileWithPath);
            string driveName = info.Directory.Root.FullName;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.IsReady && drive.Name == driveName)
                {
                    return drive.TotalFreeSpace;
                }
            }
            // A result of -1 means no ready drive matched the file's root.
            return -1;
        }
    }
}
