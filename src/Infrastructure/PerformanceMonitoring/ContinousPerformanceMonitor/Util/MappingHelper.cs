/*
 * Chooses, for a counter type, which processor job from a supplied list should handle that
 * counter's samples, using a fixed type table built in the constructor.
 */
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using System;
using System.Collections.Generic;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Monitor;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Processors;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util
{
    class MappingHelper
    {
        private Dictionary<CounterType, Type> m_ProcessorMappings;

        public MappingHelper()
        {
            m_ProcessorMappings = new Dictionary<CounterType, Type>()
            {
                { CounterType.IOCount, typeof(IOCountAbsoluteLimitProcessorJob)},
                { CounterType.PrivateBytes, typeof(MemoryProcessorJob)},
                { CounterType.ProcessCPUTime, typeof(CPUTimeProcessorJob)}
            };
        }
        /// <summary>
        /// Looks up the job type for type and returns the first list entry whose runtime type
        /// matches it exactly. An unmapped CounterType throws KeyNotFoundException, and a list
        /// without that job yields null. For example, ProcessCPUTime selects the
        /// CPUTimeProcessorJob instance.
        /// </summary>
        public IDataProcessorJob SelectProcessorJobByCounterType(CounterType type, List<IDataProcessorJob> dataProcessorJobs) 
        {
            var searchedType = m_ProcessorMappings[type];
            return dataProcessorJobs.Find(processor => processor.GetType() == searchedType);
        }
    }
}
