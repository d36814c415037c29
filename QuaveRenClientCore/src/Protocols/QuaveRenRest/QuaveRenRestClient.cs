/*
 * Client for the server's client API. Every call posts a JSON request to the configured base URI
 * plus a fixed subpath through the injected HTTP client and returns the typed reply. One auth
 * context lives as long as the client. StartSession fills its token from the returned session code
 * and every later call sends that token, so StartSession should run first. Every failure,
 * including a bad session code, is rethrown as a REST exception wrapping the cause.
 */
using System;
using QuaveRen.Client.Core.Configuration;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Authentication;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Exceptions;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Http;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Models;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest
{
    
    public class QuaveRenRestClient
    {
        private readonly IQuaveRenHttpClient _client;
        private readonly Config _config;
        /// <summary>
        /// Shared by all calls on this instance; its token stays empty until StartSession succeeds
        /// with a non-empty code.
        /// </summary>
        private readonly QuaveRenClientAuthContext _context = new QuaveRenClientAuthContext();

        public QuaveRenRestClient(IQuaveRenHttpClient client, Config config)
        {
            _client = client;
            _config = config;
        }

        /// <summary>
        /// Plain concatenation with no trimming: base X and subpath get-config give X/get-config,
        /// and a base ending in a slash yields a double slash.
        /// </summary>
        private string GetClientApiRequestUri(string subpath)
        {
            return _config.ServerClientUri + "/" + subpath;
        }

        public StartSessionResult StartSession(EmptyClientMessage message)
        {
            Logger.Info("Starting session to q pilot server: {0}", _config.ServerClientUri);
            try
            {
                StartSessionResult result =
                    _client.PostJson<StartSessionResult>(_context, GetClientApiRequestUri("start-session"), message);
                // The token is set before the result is returned, so a decrypt failure surfaces as
                // a session-creation error even though the server answered.
                _context.SetTokenByEncryptedSessionCode(result.SessionCode);
                return result;
            }
            catch (Exception e)
            {
                throw new QuaveRenClientRestException("Could not create new q pilot client session", e);
            }
        }
        
        public ClientConfigMessage GetConfiguration(GetConfigRequest request)
        {
            Logger.Info("Will try to load config profile: {0} from server: {1}", request.ProfileName, _config.ServerClientUri);
            try
            {
                return  _client.PostJson<ClientConfigMessage>(_context, GetClientApiRequestUri("get-config"), request);
            }
            catch (Exception e)
            {
                throw new QuaveRenClientRestException("Could not load configuration", e);
            }
        }

        public ClientJobList GetRemotePrintJobs(JobListRequest request)
        {
            Logger.Info("Will try to load remove print job list from server: {0}", _config.ServerClientUri);
            try
            {
                return _client.PostJson<ClientJobList>(_context, GetClientApiRequestUri("get-jobs"), request);
            }
            catch (Exception e)
            {
                throw new QuaveRenClientRestException("Could not load remote print jobs", e);
            }
        }

        private static readonly Logger Logger = LoggerManager.For<QuaveRenRestClient>();
    }
}
