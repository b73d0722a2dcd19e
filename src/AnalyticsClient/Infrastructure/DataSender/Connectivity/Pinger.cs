/*
 * Measures network reachability by timing one request built by the injected factory. CheckNetwork
 * stores the measurement, and IsConnectedToInternet and HasGoodResponseTime both read that last
 * stored result, so CheckNetwork must run before either query.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Connectivity
{
    internal class Pinger : IPinger
    {
        public Pinger(IHttpRequestDecorateeFactory<bool> pingerHttpRequestDecorateeFactory, ILogger logger)
        {
            m_PingerHttpRequestDecorateeFactory = pingerHttpRequestDecorateeFactory;
            m_Logger = logger;
        }

        public bool HasGoodResponseTime(long responseThresholdMillis)
        {
            // Strict comparison: a response time of 300 ms against a 300 ms threshold counts as
            // not good.
            return m_NetworkMeasurement.ResponseTime < responseThresholdMillis;
        }

        public bool IsConnectedToInternet()
        {
            return m_NetworkMeasurement.ResponseArrived;
        }

        public void CheckNetwork()
        {
            m_NetworkMeasurement = SendPing();
        }

        private NetworkMeasurement SendPing()
        {
            var stopWatch = new Stopwatch();
            try
            {
                m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Trace, "Sending ping");
                stopWatch.Start();
                // Only an exception marks the network as unreachable. The returned bool is not
                // checked, so any completed request counts as a response.
                m_PingerHttpRequestDecorateeFactory.Create(true).SendHttpRequest();
                stopWatch.Stop();
                return new NetworkMeasurement(true, stopWatch.ElapsedMilliseconds);
            }
            catch (Exception ex)
            {
                m_Logger.LogMessage(Constants.DataSenderComponent, Loglevel.Debug, "Pinger ms:" + stopWatch.ElapsedMilliseconds + " Ex:" + ex.Message +" Stack:" + ex.StackTrace);
                // long.MaxValue makes HasGoodResponseTime false for any threshold after a failed
                // ping.
                return new NetworkMeasurement(false, long.MaxValue);

            }
        }

        /// <summary>
        /// Immutable result of one ping: whether a response arrived, and its elapsed milliseconds.
        /// </summary>
        private class NetworkMeasurement
        {
            public bool ResponseArrived { get; private set; }
            public long ResponseTime { get; private set; }

            public NetworkMeasurement(bool didRespond, long responseTime)
            {
                ResponseArrived = didRespond;
                ResponseTime = responseTime;
            }
        }
        private ILogger m_Logger;
        private NetworkMeasurement m_NetworkMeasurement;

        private IHttpRequestDecorateeFactory<bool> m_PingerHttpRequestDecorateeFactory;
    }
}
