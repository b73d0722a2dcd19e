/*
 * Exercises the performance monitor as a whole and in parts. One test runs a full connector that
 * watches the test process itself with an IO limit it is bound to exceed. Others feed sample
 * batches by hand to the percent-change calculator and the absolute IO-limit job, check which
 * processor job serves each counter type, and count the restarts of the monitor manager when its
 * collector signals right after starting. Settings builds a JSONSettings from a ConfigStub and
 * lets a test change the memory threshold, the increase sequence length and the absolute IO limit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ninject;
using Siemens.Welrator.TelemetryConnector.Infrastructure.Logging;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Processors;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util.Settings;
using Xunit;

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    public class MonitoringTests
    {
        /// <summary>
        /// Defaults give 50 ms sampling, two samples per collection and two collections before
        /// inspection; every percent threshold is 50 and the absolute IO limit is 100 operations.
        /// </summary>
        private static JSONSettings Settings(string memoryThreshold = "50", string sequence = "3", string ioLimit = "100") => new JSONSettings(new ConfigStub
        {
            ["sampleCollectionPeriodMilis"] = "50", ["samplesPerCollection"] = "2", ["collectionsBeforeInspection"] = "2",
            ["increaseSequenceCheckInterval"] = sequence, ["continousIncreasePercentThreshold"] = "50", ["ioCountIncreaseThresholdPercent"] = "50",
            ["ioAbsoluteOpCountLimit"] = ioLimit, ["memoryUsageIncreaseThresholdPercent"] = memoryThreshold, ["cpuUsageIncreaseThresholdPercent"] = "50"
        });

        [Fact]
        public void ExceededLimitStopsTheServiceThroughTheStopCommand()
        {
            // the monitored process is this one, found by its image as the service's
            var service = new StoppableService { ServiceName = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]) };
            // PerformanceMonitoringEnabled "true" overrides the "false" that RunningConnector
            // writes, and an absolute IO limit of -1 lies below any non-negative IO average, so
            // the first inspection is expected to request the stop.
            using (new RunningConnector(service, new { PerformanceMonitoringEnabled = "true", sampleCollectionPeriodMilis = "50", collectionsBeforeInspection = "2", ioAbsoluteOpCountLimit = "-1" }))
            {
                Assert.True(RunningConnector.WaitUntil(() => service.StopRequests > 0));
            }
            // Exactly one stop request is expected once the connector has been stopped and
            // disposed.
            Assert.Equal(1, service.StopRequests);
        }

        [Fact]
        public void PercentChangeSetsTheBaseFirstThenReportsAnIncreaseOverTheThresholdOrAContinuousIncrease()
        {
            // A sequence length of 10 keeps the continuous-increase rule out of these four checks.
            // The first batch only sets the base and reports nothing; 1000 and 3000 average 2000,
            // 2800 is 40 percent above that, under the 50 percent threshold, while 4300 is more
            // than 50 percent above both 2000 and 2800. The final 1000 is a drop.
            var memory = new PercentChangeCalculator(DataSource.Memory, Settings(sequence: "10"), new NoLogger());
            Assert.False(memory.Check(new List<float> { 1000, 3000 }));
            Assert.False(memory.Check(new List<float> { 2800 }));
            Assert.True(memory.Check(new List<float> { 4300 }));
            Assert.False(memory.Check(new List<float> { 1000 }));

            // With the default sequence length of 3, the run 100, 101, 102 is expected to report
            // on its third check, while the runs 10, 11, 12 and 100, 101, 100 below are expected
            // to report nothing.
            var growing = new PercentChangeCalculator(DataSource.Memory, Settings(), new NoLogger());
            Assert.False(growing.Check(new List<float> { 100 }));
            Assert.False(growing.Check(new List<float> { 101 }));
            Assert.True(growing.Check(new List<float> { 102 }));

            var growingBelowTheThreshold = new PercentChangeCalculator(DataSource.Memory, Settings(), new NoLogger());
            Assert.False(growingBelowTheThreshold.Check(new List<float> { 10 }));
            Assert.False(growingBelowTheThreshold.Check(new List<float> { 11 }));
            Assert.False(growingBelowTheThreshold.Check(new List<float> { 12 }));

            var wavering = new PercentChangeCalculator(DataSource.Memory, Settings(), new NoLogger());
            Assert.False(wavering.Check(new List<float> { 100 }));
            Assert.False(wavering.Check(new List<float> { 101 }));
            Assert.False(wavering.Check(new List<float> { 100 }));
        }

        [Fact]
        public void IOAverageAboveTheAbsoluteLimitIsExceeded()
        {
            // The batch average is compared strictly: 50 and 150 average exactly 100 and are not
            // over the limit, while 100 and 102 average 101 and are.
            var job = new IOCountAbsoluteLimitProcessorJob(Settings(ioLimit: "100"), new NoLogger());
            Assert.False(job.Process(new List<float> { 50, 150 }));
            Assert.True(job.Process(new List<float> { 100, 102 }));
        }

        [Fact]
        public void EachCounterIsProcessedByItsJob()
        {
            var settings = Settings();
            Func<DataSource, PercentChangeCalculator> calculator = source => new PercentChangeCalculator(source, settings, new NoLogger());
            var jobs = new List<IDataProcessorJob>
            {
                new IOCountPercentThresholdProcessorJob(calculator(DataSource.IO)), new IOCountAbsoluteLimitProcessorJob(settings, new NoLogger()),
                new MemoryProcessorJob(calculator(DataSource.Memory)), new CPUTimeProcessorJob(calculator(DataSource.CPU))
            };
            var mapping = new MappingHelper();

            // For IOCount the absolute-limit job is expected, even though the IO percent-threshold
            // job comes before it in the list.
            Assert.IsType<IOCountAbsoluteLimitProcessorJob>(mapping.SelectProcessorJobByCounterType(CounterType.IOCount, jobs));
            Assert.IsType<MemoryProcessorJob>(mapping.SelectProcessorJobByCounterType(CounterType.PrivateBytes, jobs));
            Assert.IsType<CPUTimeProcessorJob>(mapping.SelectProcessorJobByCounterType(CounterType.ProcessCPUTime, jobs));
        }

        /// <summary>A collection that fails as soon as its task runs.</summary>
        private class FailingCollectorManager : IDataCollectorManager
        {
            /// <summary>
            /// Static so the test can count starts across any instance the kernel creates;
            /// Interlocked because starts run on task threads.
            /// </summary>
            public static int Starts;

            public List<IObserver> Observers { get; } = new List<IObserver>();
            public void Attach(IObserver observer) => Observers.Add(observer);
            public void Detach(IObserver observer) => Observers.Remove(observer);
            /// <summary>
            /// Notify walks a copy of the observer list, so an observer that detaches inside Update
            /// does not change the list being iterated.
            /// </summary>
            public void Notify() => Observers.ToArray().ToList().ForEach(observer => observer.Update());
            public bool StopDataCollection() => true;
            public void Dispose() { }

            public Task StartDataCollection()
            {
                Interlocked.Increment(ref Starts);
                // Each started collection notifies its observers 50 ms later; the test expects the
                // manager to answer each notification with a restart until its limit.
                return Task.Delay(50).ContinueWith(_ => Notify());
            }
        }

        [Fact]
        public void FailingMonitorIsRestartedAtMostFiveTimes()
        {
            var kernel = new StandardKernel();
            kernel.Bind<IDataCollectorManager>().To<FailingCollectorManager>();
            // Reset because the counter is static and would keep a value from an earlier run in
            // the same process.
            FailingCollectorManager.Starts = 0;

            new PerformanceMonitorManager(new NoLogger(), kernel.Get<IDataCollectorManager>(), kernel).Start();

            // Six starts are the first start plus at most five restarts.
            Assert.True(RunningConnector.WaitUntil(() => FailingCollectorManager.Starts == 6));
            // The pause lets a seventh start show up if there were one, before checking that the
            // count stayed at six.
            Thread.Sleep(300);
            Assert.Equal(6, FailingCollectorManager.Starts);
        }
    }
}
