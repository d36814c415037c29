using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuaveRen.Client.Core.Exceptions;
using QuaveRen.Client.Core.Runtime;

namespace QuaveRen.Client.Core.Configuration
{
    public static class ConfigParser
    {
        /// <summary>
        /// Enums by name; lists are replaced, not appended to, when a configuration is merged.
        /// </summary>
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>
        /// Reads config.json from AppFolders.AppRoot
        /// </summary>
        /// <exception cref="QuaveRenClientException">if the file is missing or unreadable</exception>
        public static Config LoadApplicationConfiguration()
        {
            var path = Path.Combine(AppFolders.AppRoot.FullName, "config.json");
            try
            {
                var config = JsonConvert.DeserializeObject<Config>(File.ReadAllText(path), Settings);
                if (config == null)
                {
                    throw new QuaveRenClientException("Configuration file is empty: " + path);
                }
                return config;
            }
            catch (QuaveRenClientException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new QuaveRenClientException("Could not read configuration file: " + path + ", reason: " + e.Message, e);
            }
        }
    }
}
