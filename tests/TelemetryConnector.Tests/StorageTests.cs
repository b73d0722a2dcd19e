/*
 * Tests the JSON line storage in a throwaway folder: reading and deleting the oldest items in
 * write order, and the drive-pressure checks that govern whether the log may grow. Storage builds
 * the storage from a ConfigStub holding the two size settings, by default a 10 MiB file limit and
 * 1 MiB of required free space.
 */
using System;
using System.IO;
using System.Linq;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo;
using Xunit;

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    public class StorageTests
    {
        internal static JsonFileStorage Storage(TempFileAccess files, string maxFileSize = "10485760", string requiredFreeSpace = "1048576")
        {
            var config = new ConfigStub { ["DrivePressureMaxFileSize"] = maxFileSize, ["RequiredDriveFreeSpace"] = requiredFreeSpace };
            return new JsonFileStorage(files, new DrivePressureChecker(config, files));
        }

        [Fact]
        public void ReadsAndDeletesTheOldestLines()
        {
            var files = new TempFileAccess();
            var storage = Storage(files);
            foreach (var item in new[] { "1", "2", "3", "4", "5" })
            {
                storage.WriteItem(item);
            }

            Assert.Equal(new[] { "1", "2" }, storage.ReadOldestItems(2));
            // Asking for more items than are stored returns all five instead of failing.
            Assert.Equal(5, storage.ReadOldestItems(10).Count());
            storage.DeleteOldestItems(2);
            Assert.Equal(3, storage.GetAllItemCount);
            Assert.Equal(new[] { "3" }, storage.ReadOldestItems(1));
            // A negative count is expected to throw instead of deleting nothing.
            Assert.Throws<ArgumentOutOfRangeException>(() => storage.DeleteOldestItems(-1));

            // Deleting more than remain is expected to remove the file itself; count and reads
            // then give zero and empty.
            storage.DeleteOldestItems(10);
            Assert.False(File.Exists(files.File));
            Assert.Equal(0, storage.GetAllItemCount);
            Assert.Empty(storage.ReadOldestItems(3));
        }

        [Fact]
        public void DrivePressureDeletesALogAboveTheLimitAndWritesNothingWithoutTheRequiredFreeSpace()
        {
            var files = new TempFileAccess();
            // A 1-byte limit makes any log too large, so no file is expected to remain.
            Storage(files, maxFileSize: "1").WriteItem("{\"event\":\"one\"}");
            Assert.False(File.Exists(files.File));

            // No drive has long.MaxValue bytes free, so the write is expected to be skipped.
            var overfull = Storage(files, requiredFreeSpace: long.MaxValue.ToString());
            overfull.WriteItem("{\"event\":\"two\"}");
            Assert.False(File.Exists(files.File));

            var spacious = Storage(files);
            // Same folder with default limits; the earlier writes left no file, so this single
            // write gives a count of one.
            spacious.WriteItem("{\"event\":\"three\"}");
            Assert.Equal(1, spacious.GetAllItemCount);
        }
    }
}
