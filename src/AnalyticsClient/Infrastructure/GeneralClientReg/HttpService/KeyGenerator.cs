/*
 * Produces the hashed form of a string used as a challenge answer. The input is extended with
 * today's local date and the running method's name, hashed with SHA-256 and written out as
 * uppercase hex.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    [ExcludeFromCodeCoverage]
    public class KeyGenerator : IKeyGenerator
    {
        private ILogger m_Logger;
        public KeyGenerator(ILogger logger)
        {
            m_Logger = logger;
        }

        private byte[] GetHash(string inputString)
        {
            using SHA256 sha256 = SHA256.Create();
            return sha256.ComputeHash(Encoding.UTF8.GetBytes(inputString));
        }

        /// <summary>
        /// Appends the date as eight yyyyMMdd digits and then the name of the running method, which
        /// is GetHashString, so the same input hashes differently on each calendar day. For
        /// example, input "7" becomes "7", then eight date digits, then "GetHashString". The
        /// 32-byte digest becomes 64 hex characters, two per byte through "X2".
        /// </summary>
        public string GetHashString(string inputString)
        {
            m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info,
            "Input string for Hashing: " + inputString);
            StringBuilder sb = new StringBuilder(inputString);
            sb.Append(DateTime.Today.ToString("yyyyMMdd"));
            sb.Append(System.Reflection.MethodBase.GetCurrentMethod().Name);
            m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info,
            "Appended string for Hashing: " + sb.ToString());
            StringBuilder hash = new StringBuilder();
            foreach (byte b in GetHash(sb.ToString()))
            {
                hash.Append(b.ToString("X2"));
            }
            m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info,
            "Hash output: " + hash.ToString());
            return hash.ToString();
        }
    }
}
