// Stand-in for the analytics backend, a server that can't be had here, on HttpListener:
// - POST /register {"guid"}: 202 with a random challenge for that GUID (400 for a missing or malformed GUID);
//   POST /register {"guid","challenge"}: checks the solution as the client computes it (challenge divided by
//   today's yyyyMMdd, then KeyGenerator's hash): 200 with a new client id, SAS key and queue path on this server,
//   401 for a wrong solution, 400 for an unknown GUID.
// - POST /queue/<client id>/messages: accepted (201) only with a valid, unexpired SharedAccessSignature made with
//   that client's key (checked as TokenGenerator signs it); the received events are kept and printed. Else 401.
// - /ping: 200 to OPTIONS and any other request.
// It answers requests addressed to any host name on its port, so it also serves as an HTTP proxy for them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class AnalyticsBackend
{
    private readonly HttpListener m_Listener = new HttpListener();
    private readonly Random m_Random = new Random();
    private readonly Dictionary<Guid, ulong> m_Challenges = new Dictionary<Guid, ulong>();
    private readonly Action<string> m_Print;

    public AnalyticsBackend(int port, Action<string> print)
    {
        m_Print = print;
        m_Listener.Prefixes.Add($"http://*:{port}/");
    }

    /// <summary>Registered clients: id to SAS key and queue path.</summary>
    public Dictionary<string, (string SASKey, string QueuePath)> Clients { get; } = new Dictionary<string, (string, string)>();

    /// <summary>Every accepted batch, as received.</summary>
    public List<JObject> Batches { get; } = new List<JObject>();

    /// <summary>Method, host and path of every request.</summary>
    public List<string> Requests { get; } = new List<string>();

    public void Start()
    {
        m_Listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        m_Listener.Close();
    }

    private void Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = m_Listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }

            var request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = request.Url.AbsolutePath;
            int status;
            object answer = null;
            lock (this)
            {
                Requests.Add($"{request.HttpMethod} {request.Url.Host} {path}");
                if (path == "/ping")
                {
                    status = 200;
                }
                else if (path == "/register" && request.HttpMethod == "POST")
                {
                    status = Register(JObject.Parse(body), request.Url.GetLeftPart(UriPartial.Authority), out answer);
                }
                else if (path.StartsWith("/queue/") && path.EndsWith("/messages") && request.HttpMethod == "POST")
                {
                    status = Enqueue(path.Split('/')[2], request.Headers["Authorization"], body);
                }
                else
                {
                    status = 404;
                }
            }
            m_Print($"{request.HttpMethod} {request.Url} -> {status}");

            context.Response.StatusCode = status;
            byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "" : JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    private int Register(JObject message, string authority, out object answer)
    {
        answer = null;
        if (!Guid.TryParse((string)message["guid"], out Guid guid))
        {
            return 400;
        }

        string solution = (string)message["challenge"];
        if (solution == null)
        {
            ulong challenge = (ulong)(m_Random.NextDouble() * 1e18) + 1000000000000UL;
            m_Challenges[guid] = challenge;
            answer = new { guid, challenge };
            return 202;
        }

        if (!m_Challenges.TryGetValue(guid, out ulong asked))
        {
            return 400;
        }
        if (solution != Hash((asked / ulong.Parse(DateTime.Today.ToString("yyyyMMdd"))).ToString()))
        {
            return 401;
        }

        m_Challenges.Remove(guid);
        string clientId = Guid.NewGuid().ToString("N");
        var client = (SASKey: Convert.ToBase64String(Guid.NewGuid().ToByteArray()), QueuePath: $"{authority}/queue/{clientId}/messages");
        Clients[clientId] = client;
        answer = new { ClientID = clientId, client.QueuePath, client.SASKey };
        m_Print($"registered client {clientId}");
        return 200;
    }

    private static string Hash(string solution)
    {
        byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(solution + DateTime.Today.ToString("yyyyMMdd") + "GetHashString"));
        return string.Concat(hash.Select(b => b.ToString("X2")));
    }

    private int Enqueue(string clientId, string authorization, string body)
    {
        if (!Clients.TryGetValue(clientId, out var client) || authorization == null || !authorization.StartsWith("SharedAccessSignature "))
        {
            return 401;
        }

        var fields = authorization.Substring("SharedAccessSignature ".Length).Split('&')
            .Select(field => field.Split(new[] { '=' }, 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0], pair => pair[1]);
        if (!fields.TryGetValue("sr", out string resource) || !fields.TryGetValue("sig", out string signature)
            || !fields.TryGetValue("se", out string expiry) || !fields.TryGetValue("skn", out string keyName)
            || !long.TryParse(expiry, out long expirySeconds))
        {
            return 401;
        }

        string expectedResource = HttpUtility.UrlEncode(client.QueuePath.Remove(client.QueuePath.Length - "messages".Length));
        string expectedSignature = Convert.ToBase64String(new HMACSHA256(Encoding.UTF8.GetBytes(client.SASKey))
            .ComputeHash(Encoding.UTF8.GetBytes(resource + "\n" + expiry)));
        if (keyName != clientId || resource != expectedResource || HttpUtility.UrlDecode(signature) != expectedSignature
            || expirySeconds < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
        {
            return 401;
        }

        var batch = JObject.Parse(body);
        Batches.Add(batch);
        m_Print($"client {clientId} sent {batch["data"].Count()} events:");
        foreach (var item in batch["data"])
        {
            m_Print("  " + item.ToString(Formatting.None));
        }
        return 201;
    }
}
