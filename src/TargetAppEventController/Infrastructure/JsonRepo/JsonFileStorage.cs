using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo
{
    /// <summary>
    /// Stores one serialized item per line, appended at the end, so the oldest items are the first
    /// lines.
    /// </summary>
    internal class JsonFileStorage : IStorage
    {
        string m_FileWithPath;

        int m_ItemCount;
        /// <summary>
        /// For performance reason a flag that indicates when it is necessary to check
        /// the stream again.
        /// </summary>
        bool m_ItemCountIsUpToDate;

        IDrivePressureChecker  m_DrivePressureChecker;

        public JsonFileStorage(IFileAccessHelper fileAccessHelper, IDrivePressureChecker drivePressureChecker=null)
        {
            m_ItemCountIsUpToDate = false;
            m_FileWithPath = fileAccessHelper.GetFilePath()+fileAccessHelper.GetFileName();

            m_DrivePressureChecker = drivePressureChecker;
        }

        public int GetAllItemCount
        {
            get
            {
                if (!m_ItemCountIsUpToDate)
                {
                    int count = 0;
                    if (File.Exists(m_FileWithPath))
                    {
                        // Reads the whole file to count lines; a missing file counts as zero.
                        count = File.ReadAllLines(m_FileWithPath).Length;
                    }                    
                    m_ItemCount = count;
                    m_ItemCountIsUpToDate = true;
                }
                return m_ItemCount;
            }
        }

        public void WriteItem(string serializedItem)
        {
            // Below the required free space, the item is dropped without an error.
            if (this.m_DrivePressureChecker.CheckFileAvailability() == true)
            {
                using (StreamWriter w = File.AppendText(m_FileWithPath))
                {
                    w.WriteLine(serializedItem);
                }
                m_ItemCountIsUpToDate = false;
            }

            // Runs even when nothing was written. If the file is over the limit, it is deleted,
            // including the item just appended.
            this.m_DrivePressureChecker.CheckFileLimitAndHandle();
        }

        public void DeleteOldestItems(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("Storage: Count of items to delete can not be negative.");
            }

            // If file contains less lines than thos which should be deleted -> delete file
            if (count < GetAllItemCount)
            {
                // Example: with 10 lines, count 3 rewrites the last 7. Count 10 or more takes the
                // else branch and deletes the file, which does not throw when the file is already
                // missing.
                this.DeleteSomeItem(count);
            }
            else
            {
                File.Delete(m_FileWithPath);
            }
            m_ItemCountIsUpToDate = false;
        }

        public IEnumerable<string> ReadOldestItems(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("Storage: Count of items to delete can not be negative.");
             }

            // If required lines bigger max count of files lines, use all lines of files
            int linesToRead = count;
            // Clamping also bounds the list capacity below.
            if (count > GetAllItemCount)
            {
                linesToRead = GetAllItemCount;
            }

            List<string> lines = new List<string>(linesToRead);

            int lineCount = 0;
            try
            {
                // File.ReadLines opens the file on first enumeration, so a missing file throws
                // inside this try.
                foreach (var line in File.ReadLines(m_FileWithPath))
                {
                    if (lineCount == linesToRead)
                    {
                        break;
                    }
                    lines.Add(line);
                    lineCount++;
                }
            }
            // only a missing file is an empty store; a locked or unreadable one reaches the caller
            catch(FileNotFoundException)
            {
                return new List<string>();
            }
  
            return lines;
        }

        /// <summary>
        /// Simple delete method to delete any ammount of lines of the file.
        /// Currently there is a problem deleting lines in filestreamwriter.
        /// So a simple workaround is to read all lines of the file in as list, clear the file
        /// and then write back the rest lines.
        /// This causes a lot overhead.
        /// </summary>
        /// <param name="count"></param>
        private void DeleteSomeItem(int count)
        {
            List<string> linesFile =  File.ReadAllLines(m_FileWithPath).ToList();
            linesFile.RemoveRange(0, count);
            File.Delete(m_FileWithPath);

            foreach (var line in linesFile)
            {
                // Lines go back through WriteItem, so each one again faces the free-space check
                // and the size limit and may be dropped.
                WriteItem(line);
            }
        }
        
    }
}
