/*
 * Converts strings to and from Base64 over their UTF-8 bytes, with an optional URL-encoding layer.
 * Encode URL-encodes before applying Base64 and Decode URL-decodes afterwards, so calling both
 * with the same flag gives back the original text. Malformed Base64 makes Decode throw a
 * FormatException.
 */
using System;
using System.Web;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    class Base64Encoder : IEncoder
    {
        public string Decode(string key, bool urlDecode)
        {
            byte[] base64Key = Convert.FromBase64String(key);
            string retVal = System.Text.Encoding.UTF8.GetString(base64Key);
            if (urlDecode)
            {
                retVal = HttpUtility.UrlDecode(retVal);
            }
            return retVal;
        }

        public string Encode(string key, bool urlEncode)
        {
            byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
            if (urlEncode)
            {
                keyBytes = HttpUtility.UrlEncodeToBytes(keyBytes);
            }
            return Convert.ToBase64String(keyBytes);
        }

    }
}
