/*
 * Registers this client with a remote service through a challenge and response exchange, and keeps
 * the resulting credentials in the registry. RegisterClient drives the sequence. RequestChallenge
 * posts a fresh GUID, the injected solver computes an answer and the key generator hashes it.
 * SendSolution then posts the hash with the same GUID and an internal-network flag, and
 * StoreCredentials writes the three returned values. isClientAlreadyRegistered reads those same
 * three registry values back. Each step reports failure by returning null or false instead of
 * throwing.
 */
using Siemens.Welrator.TelemetryConnector.Communication.Itf.Logging;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.PublicApi.DTO;
using System;
using System.Collections.Generic;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.Registry;
using System.Threading.Tasks;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.HttpService;
using System.Net;
using Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg.DTO;
using Siemens.Welrator.TelemetryConnector.Communication.Itf.ApplicationSettings;
using System.Net.NetworkInformation;
using System.Linq;

namespace Siemens.Welrator.TelemetryConnector.AnalyticsClient.Infrastructure.GeneralClientReg
{
    class ClientRegistrator : IClientRegistrator<ulong, string>
    {
        private ITcConfigProvider m_ConfigProvider;
        private IHttpService m_HttpService;
        private IChallengeSolver<ulong, ulong> m_challengeSolver;
        private IKeyGenerator m_keyGenerator;
        private IRegistryManager m_RegistryManager;
        private ILogger m_Logger;
        public ClientRegistrator(ITcConfigProvider configProvider, ILogger logger, IHttpService httpService, IRegistryManager registryManager, IChallengeSolver<ulong, ulong> challengeSolver, IKeyGenerator keyGenerator)
        {
            m_ConfigProvider = configProvider;
            m_HttpService = httpService;
            m_challengeSolver = challengeSolver;
            m_RegistryManager = registryManager;
            m_keyGenerator = keyGenerator;
            m_Logger = logger;
        }

        /// <summary>
        /// Builds the body of the first POST, a single "guid" key holding a new GUID on each call,
        /// so every registration attempt asks for its own challenge.
        /// </summary>
        public Dictionary<string, Guid> GetChallengeRequestObject()
        {
            return new Dictionary<string, Guid>
            {
                {"guid", Guid.NewGuid() }
            };
        }

        /// <summary>
        /// The client counts as registered only when all three values (SAS key, queue path and
        /// client ID) are non-empty; if any one is null or empty it is treated as unregistered.
        /// </summary>
        public bool isClientAlreadyRegistered()
        {
            //Checking only if the data is present, not if the data is valid
            string sasKey = m_RegistryManager.GetValue(RegData.SASKey);
            string queuePath = m_RegistryManager.GetValue(RegData.QueuePath);
            string clientId = m_RegistryManager.GetValue(RegData.ClientID);

            if (string.IsNullOrEmpty(sasKey) ||
                string.IsNullOrEmpty(queuePath) ||
                string.IsNullOrEmpty(clientId))
            {
                m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info, "Client is not registered yet!");
                return false;
            }

            m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info, "Client is already registered!");
            return true;
        }

        /// <summary>
        /// Runs the whole registration on a separate task and blocks the caller until it ends. It
        /// returns true only when credentials were received and all three were stored. Any
        /// exception inside the task, from HTTP, solving, hashing or registry writes, is logged and
        /// turned into false, so the task itself never faults.
        /// </summary>
        public bool RegisterClient()
        {
            Task<bool> registerTask = new Task<bool>(() =>
            {
                try
                {
                    IChallengeDTO<ulong> requestedChallenge = RequestChallenge();
                    if (requestedChallenge == null)
                    {
                        return false;
                    }

                    ulong calculatedChallenge = m_challengeSolver.SolveChallenge(requestedChallenge.Challenge);

                    if (calculatedChallenge == 0ul)
                    {
                        // We failed to solve the challenge. The user should restart the TelemetryConnector
                        return false;
                    }
                    
                    // The answer is sent as the hash of its decimal text, not as the number
                    // itself; for example an answer of 12345 is hashed as the string "12345", and
                    // GetHashString also mixes in the local date.
                    string stringChallenge = calculatedChallenge.ToString();
                    IChallengeDTO<string> solvedChallengeDTO = new ChallengeDTO<string>(requestedChallenge.GUID, m_keyGenerator.GetHashString(stringChallenge));
                    // The internal flag travels with the solution and is derived from the local
                    // network adapters and the configured DNS suffixes in isInternal.
                    solvedChallengeDTO.Internal = isInternal();
                    // The solution carries the GUID that came back with the challenge, which ties
                    // this answer to the challenge it answers.
                    ICredentialDTO credentials = SendSolution(solvedChallengeDTO);
                    if (credentials == null)
                    {
                        return false;
                    }
                    else if (StoreCredentials(credentials))
                    {
                        m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info, "Recieved credentials stored!");
                        return true;
                    }
                    m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Error, "Failed to store recieved credentials!");
                    return false;
                }
                catch (Exception e)
                {
                    m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Error, "Client registration failed due to an exception! " + e.ToString());
                    return false;
                }
            });
            registerTask.Start();
            // Always blocking until task is completed. Not async. Handle exceptions.
            return registerTask.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Posts the GUID request to the "register" endpoint, and only HTTP 202 Accepted yields a
        /// challenge. Statuses 500 and 400 are logged as errors, and any other status returns null
        /// without a log entry; RegisterClient treats null as failure.
        /// </summary>
        public IChallengeDTO<ulong> RequestChallenge()
        {

            Dictionary<string, Guid> challengeRequest = GetChallengeRequestObject();
            HttpResponseMediator<ChallengeDTO<ulong>> response = m_HttpService.SendPost<ChallengeDTO<ulong>>("register", challengeRequest);
            switch (response.StatusCode)
            {
                case HttpStatusCode.Accepted:
                    m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info, $"Recieved Challenge: {response.ResponseObject.Challenge}.");
                    return response.ResponseObject;
                case HttpStatusCode.InternalServerError:
                    m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Error, $"Internal server error happened during RequestChallenge() at EWM, registration aborting.");
                    break;
                case HttpStatusCode.BadRequest:
                    m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Error, "Sent guid's format is not valid, or missing.");
                    break;
            }
            return null;
        }

        /// <summary>
        /// Posts the hashed solution to the same "register" endpoint as the challenge request, and
        /// here HTTP 200 OK carries the credentials. Status 401 means the hash was rejected and 400
        /// means a bad GUID; these and any other status return null.
        /// </summary>
        public ICredentialDTO SendSolution(IChallengeDTO<String> solvedChallengeDTO)
        {
            HttpResponseMediator<CredentialDTO> response = m_HttpService.SendPost<CredentialDTO>("register", solvedChallengeDTO);

            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Info, "Solution correct");
                    return response.ResponseObject;
                case HttpStatusCode.Unauthorized:
                    m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Error, "Sent solution is wrong: "+ solvedChallengeDTO.Challenge);
                    break;
                case HttpStatusCode.BadRequest:
                    m_Logger.LogMessage(Constants.ClientRegComponent, Loglevel.Error, $"Sent guid's format is not valid, or missing. GUID: {solvedChallengeDTO.GUID}");
                    break;
            }
            return null;
        }

        /// <summary>
        /// All three CreateEntry calls run inside the list initializer before the check, even if an
        /// earlier one fails. A false result can therefore leave some values written, and
        /// isClientAlreadyRegistered still reports unregistered because it needs all three.
        /// </summary>
        public bool StoreCredentials(ICredentialDTO credentials)
        {
            var operationStatus = new List<bool>() {
                m_RegistryManager.CreateEntry(RegData.SASKey, credentials.SASKey),
                m_RegistryManager.CreateEntry(RegData.QueuePath, credentials.QueuePath),
                m_RegistryManager.CreateEntry(RegData.ClientID, credentials.ClientID),
            };
            // Returning true if all were succesful
            return operationStatus.TrueForAll(success => success);
        }

        /// <summary>
        /// Returns true as soon as an adapter that is up and of one of the five listed wired or
        /// WiFi types has a DNS suffix containing a configured suffix, ignoring case. A missing or
        /// empty "InternalDNSSuffixes" setting always gives false.
        /// </summary>
        private bool isInternal()
        {
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            List<NetworkInterfaceType> preferedInterfaceTypes = new List<NetworkInterfaceType>() {
            NetworkInterfaceType.Ethernet,             // Network Cable
            NetworkInterfaceType.Wireless80211,        // WiFi
            NetworkInterfaceType.GigabitEthernet,      // Network Cable - Gigabit
            NetworkInterfaceType.FastEthernetFx,       // 100 MBit/s Fiber Optic
            NetworkInterfaceType.FastEthernetT         // 100 MBit/s
}           ;
            string csvSuffixList = m_ConfigProvider.Get("InternalDNSSuffixes");
            if (string.IsNullOrEmpty(csvSuffixList))
            {
                return false;
            }
            // Entries are separated by semicolons and empty entries are dropped; for example
            // "abc;;xyz" gives ["abc", "xyz"].
            List<string> internalDNSSuffixes = csvSuffixList.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
            foreach (NetworkInterface adapter in adapters)
            {
                if (adapter.OperationalStatus == OperationalStatus.Up &&
                    preferedInterfaceTypes.Contains(adapter.NetworkInterfaceType))
                {

                    string dns = adapter.GetIPProperties().DnsSuffix;
                    if (dns != String.Empty)
                    {
                        // This is a case-insensitive substring test, not an ends-with test: an
                        // adapter suffix "Sub.ABC.lan" matches the entry "abc" because
                        // "sub.abc.lan" contains "abc".
                        if (internalDNSSuffixes.Any(internalSuffix => { return dns.ToLower().Contains(internalSuffix.ToLower()); }))
                        {
                            return true;
                        }
                    }
                }

            }
            return false;
        }
    }
}
