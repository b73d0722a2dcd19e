/*
 * Buffers performance samples in three lists, one per counter type, and tracks when enough
 * collection rounds have passed to hand them on. Samples enter through AddNextMeasure.
 * ShouldDispatch counts its own calls and turns true every collectionsBeforeInspection-th time.
 * GetMeasuredData exposes the buffers, and DestroyAllData resets the counter and empties them. The
 * returned structure holds the live lists rather than copies, so its contents must be consumed
 * before DestroyAllData clears them.
 */
using Ninject;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Settings;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor
{
    partial class PerformanceDataCollector : IDataCollector
    {
        private ISettings m_Settings;
        private List<float> m_IOCountData = new List<float>();
        private List<float> m_PrivateBytesData = new List<float>();
        private List<float> m_CPUUsageData = new List<float>();
        /// <summary>
        /// Counts ShouldDispatch calls since the last true result or the last DestroyAllData; both
        /// reset it to zero.
        /// </summary>
        private int m_CollectionsPassed;

        public PerformanceDataCollector(ISettings settings)
        {
            m_Settings = settings;
        }

        /// <summary>
        /// Appends value to the list for its counter type and returns true; any other CounterType
        /// value is ignored and returns false.
        /// </summary>
        public bool AddNextMeasure(CounterType type, float value)
        {
            switch (type)
            {
                case CounterType.IOCount:
                    m_IOCountData.Add(value);
                    break;
                case CounterType.PrivateBytes:
                    m_PrivateBytesData.Add(value);
                    break;
                case CounterType.ProcessCPUTime:
                    m_CPUUsageData.Add(value);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one outer queue holding an inner queue of three single-entry dictionaries, in the
        /// order IOCount, PrivateBytes, ProcessCPUTime. The dictionaries hold the field lists
        /// themselves, so later AddNextMeasure calls show up in them and DestroyAllData empties
        /// them.
        /// </summary>
        public Queue<Queue<Dictionary<CounterType, List<float>>>> GetMeasuredData()
        {
            var measuredData = new Queue<Queue<Dictionary<CounterType, List<float>>>>();
            measuredData.Enqueue(new Queue<Dictionary<CounterType, List<float>>>(
                new List<Dictionary<CounterType, List<float>>>()
                {
                    new Dictionary<CounterType, List<float>>()
                    {
                        {
                            CounterType.IOCount, m_IOCountData
                        }
                    },
                    new Dictionary<CounterType, List<float>>()
                    {
                        {
                            CounterType.PrivateBytes, m_PrivateBytesData
                        }
                    },
                    new Dictionary<CounterType, List<float>>()
                    {
                        {
                            CounterType.ProcessCPUTime, m_CPUUsageData
                        }
                    }
                })
            );
            return measuredData;
        }

        /// <summary>
        /// Counts this call and returns true when the count equals collectionsBeforeInspection,
        /// resetting it; with a setting of 3, successive calls give false, false, true, false,
        /// false, true.
        /// </summary>
        public bool ShouldDispatch()
        {
            m_CollectionsPassed++;
            if (m_CollectionsPassed == m_Settings.Settings.collectionsBeforeInspection)
            {
                m_CollectionsPassed = 0;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The lists are cleared in place, not replaced, so dictionaries returned earlier by
        /// GetMeasuredData become empty as well.
        /// </summary>
        public void DestroyAllData()
        {
            m_CollectionsPassed = 0;
            m_IOCountData.Clear();
            m_PrivateBytesData.Clear();
            m_CPUUsageData.Clear();
        }
    }
}
