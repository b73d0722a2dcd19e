/*
 * Reads the analytics client settings from the config provider once, at construction, and exposes
 * them as read-only properties. Values are parsed immediately, so a missing or malformed boolean
 * or integer key makes the constructor throw. Boolean.Parse and Int32.Parse throw on null or
 * unparsable text, so the failure happens here and not at first use. HostToPing is kept as a raw
 * string and is not checked.
 */
using System;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util
{
    internal class Settings
    {
        private SettingsObject m_SettingsObject;

        public Settings(ITcConfigProvider tcConfigProvider)
        {
            m_SettingsObject = new SettingsObject()
            {
                EnableAnalyticsClient = Boolean.Parse(tcConfigProvider.Get("EnableAnalyticsClient")),
                HostToPing =  tcConfigProvider.Get("HostToPing"),
                BaseEventCountToSend = Int32.Parse(tcConfigProvider.Get("BaseEventCountToSend")),
                ContinousSendIntervalMS = Int32.Parse(tcConfigProvider.Get("ContinousSendIntervalMS")),
                ConditionCheckIntervalMS = Int32.Parse(tcConfigProvider.Get("ConditionCheckIntervalMS")),
                ConnectionCheckIntervalMS = Int32.Parse(tcConfigProvider.Get("ConnectionCheckIntervalMS")),
                PingerTimeoutMS = Int32.Parse(tcConfigProvider.Get("PingerTimeoutMS"))
            };
        }

        public bool EnableAnalyticsClient
        {
            get { return m_SettingsObject.EnableAnalyticsClient; }
        }
        public string HostToPing
        {
            get { return m_SettingsObject.HostToPing; }
        }
        public int BaseEventCountToSend
        {
            get { return m_SettingsObject.BaseEventCountToSend; }
        }
        public int ContinousSendIntervalMS
        {
            get { return m_SettingsObject.ContinousSendIntervalMS; }
        }
        public int ConditionCheckIntervalMS
        {
            get { return m_SettingsObject.ConditionCheckIntervalMS; }
        }
        public int ConnectionCheckIntervalMS
        {
            get { return m_SettingsObject.ConnectionCheckIntervalMS; }
        }
        public int PingerTimeoutMS
        {
            get { return m_SettingsObject.PingerTimeoutMS; }
        }
    }
}
