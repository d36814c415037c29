using System;
using QuaveRen.Client.Core.Configuration;
using QuaveRen.Client.Core.Protocols.QuaveRenRest;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Models;

namespace QuaveRen.Client.Core.Communication
{
    /// <summary>
    /// Talks to the QuaveRen server's REST API for the app
    /// </summary>
    public class QuaveRenCommunicator
    {
        private readonly QuaveRenRestClient _client;
        private readonly Config _config;

        public event EventHandler<ClientConfigMessage> RemoteConfigurationReceived;

        public QuaveRenCommunicator(QuaveRenRestClient client, Config config)
        {
            _client = client;
            _config = config;
        }

        public void StartSession()
        {
            _client.StartSession(new EmptyClientMessage());
        }

        /// <summary>
        /// Loads the configured profile and hands it to RemoteConfigurationReceived
        /// </summary>
        public void GetRemoteConfiguration()
        {
            var config = _client.GetConfiguration(new GetConfigRequest { ProfileName = _config.ProfileName });
            RemoteConfigurationReceived?.Invoke(this, config);
        }
    }
}
