/*
 * Builds a shared access signature string. The resource is the queue path without a trailing
 * "messages", and the expiry is whole Unix seconds one week ahead. The signature is a base64
 * HMAC-SHA256, keyed with the UTF-8 bytes of the key, over the URL-encoded resource, a newline and
 * the expiry; the client id is passed as the key name.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.DataSource
{
    internal class TokenGenerator : ITokenGenerator
    {
        public string CreateToken(CloudSettings cloudSettings)
        {
            string sasKey = cloudSettings.SASKey;

            var timeStamp = DateTime.UtcNow - new DateTime(1970, 1, 1);
            var week_in_seconds = 7 * 24 * 60 * 60; // token will be valid for 1 week

            string expiry = Convert.ToString((int)timeStamp.TotalSeconds + week_in_seconds);
            // The comparison is ordinal and case-sensitive: a path ending in "/q/messages" becomes
            // one ending in "/q/", while one ending in "Messages" is left unchanged.
            string queuePath = cloudSettings.QueuePath.EndsWith("messages", StringComparison.Ordinal) ? cloudSettings.QueuePath.Remove(cloudSettings.QueuePath.Length - "messages".Length) : cloudSettings.QueuePath;
            string stringToSign = HttpUtility.UrlEncode(queuePath) + "\n" + expiry;

            using HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(sasKey));
            var hash = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));

            // The hash is URL-encoded because base64 output can contain '+', '/' and '='. The
            // expiry written here is the same string that was signed.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "SharedAccessSignature sr={0}&sig={1}&se={2}&skn={3}",
                HttpUtility.UrlEncode(queuePath), HttpUtility.UrlEncode(hash), expiry, cloudSettings.ClientID);
        }
    }
}
