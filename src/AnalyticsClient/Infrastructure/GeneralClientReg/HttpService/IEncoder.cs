namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService
{
    /// <summary>
    /// Decode with the same URL flag used to encode, so the URL-transformed characters are turned
    /// back before BASE64 decoding.
    /// </summary>
    public interface IEncoder
    {
        /// <summary>
        /// Encode given key to BASE64, every key will be encoded, because of possible problems with space chars
        /// </summary>
        /// <param name="key"> Key to encode </param>
        /// <param name="urlEncode"> Transform URL chars (like "=", "+" etc.)</param>
        string Encode(string key, bool urlEncode);
        /// <summary>
        /// Decode given BASE64 string
        /// </summary>
        /// <param name="key"> Key to decode </param>
        /// <param name="urlDecode"> Transform URL chars (like "=", "+" etc.)</param>
        string Decode(string key, bool urlDecode);
    }
}
