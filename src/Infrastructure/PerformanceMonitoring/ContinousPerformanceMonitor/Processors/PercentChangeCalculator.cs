/*
 * Decides for one resource whether its averaged usage grew too much between analysis rounds. Each
 * Check call averages the batch it receives, and the first call only stores a baseline. Later
 * calls compute the percent change against the previous average and record whether it rose. Every
 * IncreaseSequenceCheckInterval calls, a run of rises together with a high current average trips
 * the check; independently, any single rise above the source's threshold also trips it. The
 * DataSource picks the threshold and the log templates, and memory averages are logged in MiB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Interface;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Settings;
using Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Util;
using System.Globalization;

namespace Siemens.Welrator.TelemetryConnector.Infrastructure.PerformanceMonitoring.ContinousPerformanceMonitor.Processors
{
    /// <summary>
    /// Calculates average percent changing and decides if threshold reached/exceded
    /// </summary>
    internal class PercentChangeCalculator
    {
        /// <summary>
        /// Checks if the collected performance data is above the threshold.
        /// </summary>
        /// <param name="performanceData">Collected performancedata</param>
        /// <returns>true if threshold is exceded, false else</returns>
        public virtual bool Check(List<float> performanceData)
        {
            bool thresholdExceeded = false;

            // A real average of 0, such as an idle CPU, also lands here, so the next call is
            // treated as a new baseline.
            if (this.PreviousAvg == 0)
            {
                //Threshold cannot be exceded in the init processor call
                this.PreviousAvg = performanceData.Average();
                m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Debug, string.Format(GetAverageUsageMessage(), GetDividedAvg(PreviousAvg).ToString("N3", CultureInfo.InvariantCulture)));
                // The baseline call counts toward the interval without adding history. Example:
                // with an interval of 3, the first check sees two history entries, and later
                // checks see three.
                m_CheckCount++;
            }
            else
            {
                bool didIncrease;

                float currentAvg   = performanceData.Average();
                m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Debug, string.Format(GetAverageUsageMessage(), GetDividedAvg(currentAvg).ToString("N3", CultureInfo.InvariantCulture)));
                float changePercent = GetChangePercent(PreviousAvg, currentAvg, out didIncrease);
                m_GrowthHistory.Add(didIncrease);
                m_CheckCount++;
                if (m_CheckCount == m_Settings.Settings.IncreaseSequenceCheckInterval)
                {
                    m_CheckCount = 0;
                    // All recorded rounds must have risen, and the raw current average (bytes for
                    // memory, not the logged MiB) must exceed ContinousIncreasePercentThreshold.
                    thresholdExceeded = CheckIfIncreasingContinously(m_GrowthHistory) && currentAvg > m_Settings.Settings.ContinousIncreasePercentThreshold;
                    if(thresholdExceeded)
                    {
                        m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Warning, string.Format(GetContinousIncreaseMessage(), m_Settings.Settings.IncreaseSequenceCheckInterval));
                    }
                    // History restarts with each interval, so a run of rises is judged per window,
                    // not across windows.
                    m_GrowthHistory.Clear();
                }
                //Check if threshold is exceded
                if (changePercent > GetThreshold() && didIncrease)
                {
                    thresholdExceeded = true;
                    // The threshold is passed already formatted with three decimals; the template
                    // formats the change percent.
                    m_Logger.LogMessage(Constants.PerformanceMonitoringComponent, Loglevel.Warning, string.Format(GetThresholdReachedMessage(), GetThreshold().ToString("N3", CultureInfo.InvariantCulture), changePercent));
                }
                // The comparison is round to round, not against the baseline.
                PreviousAvg = currentAvg;
            }

            return thresholdExceeded;
        }

        /// <summary>
        /// Checks if the average values of the previous measurements are continously increasing between the given threshold.
        /// </summary>
        /// <param name="growthHistory">Growth percents list of the last few measurement results</param>
        /// <returns>True if values are continously increasing, false else</returns>
        private bool CheckIfIncreasingContinously(List<bool> growthHistory)
        {
            // Returns true for an empty list.
            foreach (var item in growthHistory)
            {
                if (!item)
                {
                    return false;
                }
            }
            return true;
        }

        private float GetChangePercent(float previous, float current, out bool didIncrease)
        {
            // Current as a percentage of previous: previous 200 and current 260 give 130, reported
            // as a 30 percent rise. An unchanged value gives 100 and counts as no rise.
            float percent = current / (previous / 100);
            if ( percent > 100)
            {
                percent -= 100;
                didIncrease = true;
            }
            else
            {
                didIncrease = false;
            }
            return percent;
        }

        private float GetDividedAvg(float avg)
        {
            if (this.m_DataSource == DataSource.Memory)
            {
                // Converts bytes to MiB for log output only; thresholds compare raw values.
                return avg / (1024 * 1024);
            }
            return avg;
        }
        private float GetThreshold()
        {
            switch (m_DataSource)
            {
                case DataSource.CPU:
                    return m_Settings.Settings.CPUUsageIncreaseThresholdPercent;
                case DataSource.Memory:
                    return m_Settings.Settings.MemoryUsageIncreaseThresholdPercent;
                case DataSource.IO:
                    return m_Settings.Settings.IOCountIncreaseThresholdPercent;
                default:
                    // Reachable only for a value outside the enum; a threshold of 0 makes any rise
                    // exceed it.
                    return 0;
            }
        }
        private string GetAverageUsageMessage()
        {
            switch (m_DataSource)
            {
                case DataSource.CPU:
                    return PerfMonitorLogMessages.c_Cpu_AverageUsage;
                case DataSource.Memory:
                    return PerfMonitorLogMessages.c_Memory_AverageUsage;
                case DataSource.IO:
                    return PerfMonitorLogMessages.c_Io_AverageUsage;
                default:
                    return "";
            }
        }
        private string GetContinousIncreaseMessage()
        {
            switch (m_DataSource)
            {
                case DataSource.CPU:
                    return PerfMonitorLogMessages.c_Cpu_ContinousIncrease;
                case DataSource.Memory:
                    return PerfMonitorLogMessages.c_Memory_ContinousIncrease;
                case DataSource.IO:
                    return PerfMonitorLogMessages.c_Io_ContinousIncrease;
                default:
                    return "";
            }
        }
        private string GetThresholdReachedMessage()
        {
            switch (m_DataSource)
            {
                case DataSource.CPU:
                    return PerfMonitorLogMessages.c_Cpu_ThresholdReached;
                case DataSource.Memory:
                    return PerfMonitorLogMessages.c_Memory_ThresholdReached;
                case DataSource.IO:
                    return PerfMonitorLogMessages.c_Io_ThresholdReached;
                default:
                    return "";
            }
        }

        private DataSource m_DataSource;
        private ISettings m_Settings;
        private ILogger m_Logger;
        /// <summary>
        /// One entry per non-baseline round since the last sequence check.
        /// </summary>
        private List<bool> m_GrowthHistory = new List<bool>();
        /// <summary>
        /// Check calls since the last sequence check, including the baseline call.
        /// </summary>
        private int m_CheckCount;
        /// <summary>
        /// A value of 0 means no baseline yet.
        /// </summary>
        private float PreviousAvg { get; set; }

        public PercentChangeCalculator(DataSource source, ISettings settings, ILogger logger)
        {
            m_Settings = settings;
            m_DataSource = source;
            m_Logger = logger;
        }


    }
}
