/*
 * Unit tests of the analytics client's rules, built on the doubles. Registration stores
 * credentials only after an accepted solution, and challenges are solved by dividing by today's
 * date. The SAS token signs the queue path for a week. The transfer controller sends only when
 * registered, with stored data and tracing off. A restarted loop doesn't run twice, and proxy
 * discovery picks the first proxy that reaches the ping host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.Conditions;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.ConnectivityChecker;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.DataSender.DataSource;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.DTO;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.ProxyDiscovery;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.Util;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DataSender;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DTO;
using Siemens.Welrator.TelemetryConnector.Infrastructure.Logging;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.AppService.Itf;
using Siemens.Welrator.TelemetryConnector.TargetAppEventController.Infrastructure.JsonRepo;
using Xunit;

namespace Siemens.Welrator.TelemetryConnector.Tests
{
    public class AnalyticsRulesTests
    {
        /// <summary>
        /// Settings over an in-memory config; tests override only the ping host, the batch size and
        /// the connection check interval, all as strings, the MS values in milliseconds.
        /// </summary>
        private static Settings Settings(string hostToPing = "http://127.0.0.1:1/ping", string baseEventCountToSend = "2", string connectionCheckInterval = "10000") => new Settings(new ConfigStub
        {
            ["EnableAnalyticsClient"] = "true", ["HostToPing"] = hostToPing, ["BaseEventCountToSend"] = baseEventCountToSend,
            ["ContinousSendIntervalMS"] = "1000", ["ConditionCheckIntervalMS"] = "10000", ["ConnectionCheckIntervalMS"] = connectionCheckInterval, ["PingerTimeoutMS"] = "3000"
        });

        [Fact]
        public void RegistratorStoresCredentialsOnlyAfterAcceptedChallengeAndSolution()
        {
            var registry = new RegistryManagerStub();
            var http = new HttpServiceStub();
            var logger = new NoLogger();
            // Real solver, clock and key generator with stubbed HTTP and registry, so the hash
            // checked below is the one the client really computes.
            var registrator = new ClientRegistrator(new ConfigStub(), logger, http, registry, new ChallengeSolver(logger, new TimeProvider()), new KeyGenerator(logger));
            var guid = Guid.NewGuid();
            // Challenges are multiples of today's yyyyMMdd number, so dividing recovers a known
            // quotient, here 4711.
            ulong divisor = ulong.Parse(DateTime.Today.ToString("yyyyMMdd"));

            // Answers are consumed in order: 202 with the challenge for the first POST, then 200
            // with credentials for the second.
            http.Answers.Enqueue((HttpStatusCode.Accepted, new ChallengeDTO<ulong>(guid, divisor * 4711)));
            http.Answers.Enqueue((HttpStatusCode.OK, new CredentialDTO { ClientID = "id", QueuePath = "http://q/messages", SASKey = "key" }));
            Assert.False(registrator.isClientAlreadyRegistered());
            Assert.True(registrator.RegisterClient());
            // The second POST is the solution: the same GUID and the hash of the quotient written
            // as a string.
            var solution = (IChallengeDTO<string>)http.Posted[1];
            Assert.Equal(guid, solution.GUID);
            Assert.Equal(new KeyGenerator(logger).GetHashString("4711"), solution.Challenge);
            Assert.True(registrator.isClientAlreadyRegistered());

            // A 400 or 500 to the challenge request yields null, as does a 401 or 400 to the
            // solution.
            foreach (var refused in new[] { HttpStatusCode.BadRequest, HttpStatusCode.InternalServerError })
            {
                http.Answers.Enqueue((refused, null));
                Assert.Null(registrator.RequestChallenge());
            }
            foreach (var refused in new[] { HttpStatusCode.Unauthorized, HttpStatusCode.BadRequest })
            {
                http.Answers.Enqueue((refused, null));
                Assert.Null(registrator.SendSolution(solution));
            }

            // With credentials cleared, a refused solution must leave the registry empty, so
            // nothing is stored before the 200.
            registry.Clear();
            http.Answers.Enqueue((HttpStatusCode.Accepted, new ChallengeDTO<ulong>(guid, divisor * 2)));
            http.Answers.Enqueue((HttpStatusCode.Unauthorized, null));
            Assert.False(registrator.RegisterClient());
            Assert.Empty(registry);
        }

        [Fact]
        public void ChallengeIsDividedByTodaysDateAndUnsolvableWithoutOne()
        {
            var today = new TimeProviderStub { Today = "20261210" };
            var solver = new ChallengeSolver(new NoLogger(), today);
            // Integer division drops the remainder: (d × 777 + 5) / d = 777 for d the stubbed
            // date.
            Assert.Equal(777UL, solver.SolveChallenge(20261210UL * 777 + 5));

            // Without a usable date the solver returns 0 instead of throwing.
            today.Today = "";
            Assert.Equal(0UL, solver.SolveChallenge(20261210UL * 777));
        }

        [Fact]
        public void TokenSignsTheQueueWithTheClientsKeyForAWeek()
        {
            // The token must list sr, sig, se and skn in that order, with skn the given key name.
            string token = new TokenGenerator().CreateToken(new CloudSettings("http://host:1/queue/abc/messages", "secret", "abc"));

            var match = Regex.Match(token, "^SharedAccessSignature sr=([^&]+)&sig=([^&]+)&se=([0-9]+)&skn=abc$");
            Assert.True(match.Success, token);
            // sr is the URL-encoded queue path with its trailing messages cut off.
            Assert.Equal("http://host:1/queue/abc/", HttpUtility.UrlDecode(match.Groups[1].Value));
            // se is Unix seconds about seven days ahead; the minute of slack covers the time
            // between creation and this check.
            Assert.InRange(long.Parse(match.Groups[3].Value) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 7 * 24 * 3600 - 60, 7 * 24 * 3600);
            // sig is the Base64 HMAC-SHA256 over the encoded sr, a newline and se, keyed by the
            // SAS key and URL-encoded in the token.
            string signature = Convert.ToBase64String(new HMACSHA256(Encoding.UTF8.GetBytes("secret"))
                .ComputeHash(Encoding.UTF8.GetBytes(match.Groups[1].Value + "\n" + match.Groups[3].Value)));
            Assert.Equal(signature, HttpUtility.UrlDecode(match.Groups[2].Value));

            // only the "messages" ending is cut off, not its letters at either end
            string sales = new TokenGenerator().CreateToken(new CloudSettings("sb://ns/sales/messages", "secret", "abc"));
            Assert.StartsWith("SharedAccessSignature sr=" + HttpUtility.UrlEncode("sb://ns/sales/") + "&", sales);
        }

        /// <summary>
        /// Builds a transfer controller on a temp-file event repo and registry and tracing doubles,
        /// with two conditions: stored data exists and credentials are present.
        /// </summary>
        private class Transfer
        {
            public Transfer(bool registered, bool tracingActive, int stored)
            {
                Repo = new JsonTargetAppDtoRepo(null, StorageTests.Storage(new TempFileAccess()));
                for (int i = 0; i < stored; i++)
                {
                    Repo.AddTargetAppEvent(new TargetApplicationEventDto { ["event"] = "e" + i });
                }
                var registry = new RegistryManagerStub();
                if (registered)
                {
                    registry[RegData.ClientID] = "id";
                    registry[RegData.QueuePath] = "http://q/messages";
                    registry[RegData.SASKey] = "key";
                }
                var access = new EventDtoAccessProvider(Repo, new TracingControllerStub { TracingIsActive = tracingActive });
                var settings = Settings();
                Controller = new AzureTransferController(access, settings,
                    new IDataSendCondition[] { new HasAnyDataToSendCondition(access, settings), new IsClientRegisteredCondition(new CloudSettingsProvider(registry)) },
                    Checker, Sender, new NoLogger());
            }

            public ITargetAppEventDtoRepo Repo { get; }
            public AzureTransferController Controller { get; }
            /// <summary>
            /// Property initializers run before the constructor body, so Checker and Sender exist
            /// when the controller is built.
            /// </summary>
            public ConnectivityCheckerStub Checker { get; } = new ConnectivityCheckerStub();
            public BatchRecorder Sender { get; } = new BatchRecorder();
        }

        /// <summary>
        /// Each row breaks one condition: unregistered, tracing still active, or nothing stored.
        /// </summary>
        [Theory]
        [InlineData(false, false, 3)]
        [InlineData(true, true, 3)]
        [InlineData(true, false, 0)]
        public void TransferSendsNothingUnregisteredWithoutStoredEventsOrWhileTracing(bool registered, bool tracingActive, int stored)
        {
            var transfer = new Transfer(registered, tracingActive, stored);
            transfer.Controller.Start();
            // Reporting the connection as established lets the controller try to send; half a
            // second gives any send time to happen.
            transfer.Checker.Establish();
            Thread.Sleep(500);
            transfer.Controller.Stop();

            Assert.Empty(transfer.Sender.Batches);
            Assert.Equal(1, transfer.Checker.Stops);
        }

        [Fact]
        public void TransferFromStoredEventsSendsThemInBatchesThenStops()
        {
            // With nothing stored there is no offline data to send.
            Assert.False(new Transfer(true, false, 0).Controller.OfflineDataAvailableToBeSent());

            var transfer = new Transfer(true, false, 3);
            // With stopAfterAllDataIsSent the controller stops connection checking by itself once
            // the three events went out as 2 then 1.
            transfer.Controller.Start(stopAfterAllDataIsSent: true);
            transfer.Checker.Establish();

            Assert.True(RunningConnector.WaitUntil(() => transfer.Checker.Stops == 1));
            Assert.Equal(new[] { 2, 1 }, transfer.Sender.Batches);
            // Sent events are removed from the repo.
            Assert.Equal(0, transfer.Repo.ActualCountOfTargetAppEvents);
        }

        [Fact]
        public void CheckingAndTransferStartedAgainRunOneLoopEach()
        {
            var pinger = new CountingPinger();
            var checker = new ConnectivityChecker(pinger, Settings(connectionCheckInterval: "200"));
            // Starting a second time must not add a loop; the count taken after it is the baseline
            // for one loop.
            checker.StartConnectionChecking();
            Assert.True(RunningConnector.WaitUntil(() => pinger.Pings > 0));
            checker.StartConnectionChecking();
            int pings = pinger.Pings;
            Thread.Sleep(2000);
            checker.StopConnectionChecking();
            // one loop pings at most once an interval
            Assert.InRange(pinger.Pings - pings, 1, 2000 / 200 + 2);

            // a connection lost and established again while the sending loop sleeps: the earlier loop does not send beside the new one
            var transfer = new Transfer(true, false, 20);
            transfer.Controller.Start();
            transfer.Checker.Establish();
            // Wait for the first batch, so the loop is asleep in its one-second interval when the
            // connection drops and returns.
            Assert.True(RunningConnector.WaitUntil(() => transfer.Sender.Batches.Count == 1));
            transfer.Checker.Lose();
            transfer.Checker.Establish();
            // The first batch plus two or three from the new loop in 2.5 seconds gives 3 or 4; a
            // second loop sending too would go above that.
            Thread.Sleep(2500);
            transfer.Controller.Stop();
            // one batch a second from the new loop
            Assert.InRange(transfer.Sender.Batches.Count, 3, 4);
        }

        [Fact]
        public void DiscovererPicksTheFirstProxyThatReachesTheHost()
        {
            using (var backend = new Backend())
            {
                // The ping host name never resolves, so only a proxy to the backend reaches it.
                var discoverer = new ProxyDiscoverer(Settings($"http://analytics.invalid:{backend.Port}/ping"), new NoLogger());
                var dead = new ProxySettings(true, "127.0.0.1:1", "<local>");
                var live = new ProxySettings(true, "127.0.0.1:" + backend.Port, "<local>");

                Assert.True(discoverer.NeedsToUseProxy());
                // The live proxy comes back as the same instance even though the dead one comes
                // first.
                Assert.Same(live, discoverer.FindWorkingProxy(new[] { dead, live }));
                Assert.False(live.NeedsImpersonation);
                // No working proxy gives null.
                Assert.Null(discoverer.FindWorkingProxy(new[] { dead }));
                // A directly reachable ping host needs no proxy.
                Assert.False(new ProxyDiscoverer(Settings($"http://127.0.0.1:{backend.Port}/ping"), new NoLogger()).NeedsToUseProxy());
            }
        }
    }
}
