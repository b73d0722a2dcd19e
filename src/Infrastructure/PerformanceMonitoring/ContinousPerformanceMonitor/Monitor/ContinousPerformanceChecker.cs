/*
 * Wraps one Windows performance counter for the service process and keeps a history of averaged
 * samples. GetSingleValue creates the counter through PerformanceCounterFactory on first use,
 * reads samplesPerCollection raw values, averages them and appends the average. GetCollectedValues
 * hands out a copy of that history and empties it, so each analysis round sees only the values
 * gathered since the previous one. MappingHelper picks the processor job for this counter type
 * once, at construction.
 */
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.PerformanceMonitor;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Settings;
using Ninject;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor
{
    internal class ContinousPerformanceChecker : IContinousPerformanceChecker
    {
        public CounterType CounterType { get; private set; }
        public IDataProcessorJob ResultProcessor { get; private set; }
        /// <summary>
        /// Number of averages gathered since the last GetCollectedValues or ClearValues call.
        /// </summary>
        public int CurrentValueCount { get => m_Values.Count; }
        private PerformanceCounterFactory m_PerformanceCounterFactory;
        private System.Diagnostics.PerformanceCounter m_Counter;
        private List<float> m_Values = new List<float>();
        private ISettings m_Settings;

        [Inject]
        public ContinousPerformanceChecker(CounterType type, List<IDataProcessorJob>  processors, ISettings  settings, MappingHelper helper, IServiceNameHelper serviceNameHelper)
        {
            CounterType = type;
            ResultProcessor = helper.SelectProcessorJobByCounterType(type, processors);
            m_Settings = settings;
            m_PerformanceCounterFactory = new PerformanceCounterFactory(serviceNameHelper);
        }

        public void Dispose()
        {
            m_Values.Clear();
            m_PerformanceCounterFactory = null;
            m_Counter?.Close();
            m_Counter?.Dispose();
            m_Counter = null;
        }

        public float GetSingleValue()
        {
            // Example: with samplesPerCollection 3 and readings 10, 20 and 30, the value 20 is
            // stored. A count of zero gives an empty sequence, and Average then throws
            // InvalidOperationException.
            float currentvalue = GetValues(m_Settings.Settings.samplesPerCollection).Average();
            m_Values.Add(currentvalue);
            return currentvalue;
        }

        public void ClearValues()
        {
            m_Values.Clear();
        }

        public List<float> GetCollectedValues()
        {
            List<float> currentValues = new List<float>(m_Values);
            ClearValues();
            return currentValues;
        }

        private IEnumerable<float> GetValues(int sampleCount)
        {
            //Init counters for the first time.
            if (m_Counter == null)
            {
                m_Counter = m_PerformanceCounterFactory.CreatePerformanceCounter(this.CounterType);
                // Rate counters such as % Processor Time return 0 on their first NextValue call,
                // so that first read is discarded.
                m_Counter.NextValue();
            }

            for (int i = 0; i < sampleCount; i++)
            {
                yield return m_Counter.NextValue();
            }
        }
    }
}
