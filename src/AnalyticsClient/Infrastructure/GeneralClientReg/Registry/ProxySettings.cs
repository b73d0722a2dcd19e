namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry
{
    class ProxySettings
    {
        /// <summary>
        /// Enable, server and override are fixed at construction, while Upn and NeedsImpersonation
        /// can change later.
        /// </summary>
        public bool ProxyEnable { get; private set; }
        public string ProxyServer { get; private set; }
        public string ProxyOverride { get; private set; }
        public string Upn { get; set; }
        /// <summary>
        /// The constructor never sets this, so it starts false.
        /// </summary>
        public bool NeedsImpersonation { get; set; }

        /// <summary>
        /// Constructor for ProxySettings
        /// </summary>
        /// <param name="enabled">Whether the proxy is enabled or not</param>
        /// <param name="address">Proxy address</param>
        /// <param name="overrides">Addresses which to bypass</param>
        public ProxySettings(bool enabled, string address, string overrides, string upn = null)
        {
            ProxyEnable = enabled;
            ProxyServer = address;
            ProxyOverride = overrides;
            Upn = upn;
        }

        /// <summary>
        /// Only rejects null or empty, so a whitespace-only Upn counts as valid.
        /// </summary>
        public bool HasValidUpn => !string.IsNullOrEmpty(Upn);
    }
}
