// Stand-in for the QuaveRen server (which can't be had here): its settings, read from a JSON file.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace QuaveRen.Server.StandIn
{
    public class ServerSettings
    {
        public int Port { get; set; } = 8631;
        public string SharedKey { get; set; }
        public List<ServerUser> Users { get; set; } = new List<ServerUser>();
        public List<string> CardNumbers { get; set; } = new List<string>();
        public string JobFolder { get; set; } = "server-jobs";
        public Dictionary<string, ServerProfile> Profiles { get; set; } = new Dictionary<string, ServerProfile>();

        public static ServerSettings Load(string path)
        {
            return JsonConvert.DeserializeObject<ServerSettings>(File.ReadAllText(path));
        }
    }

    public class ServerUser
    {
        public string Login { get; set; }
        public string Password { get; set; }
    }

    public class ServerProfile
    {
        public bool JobListEnabled { get; set; }
        public string ConfigText { get; set; }
        public List<ServerHost> Servers { get; set; } = new List<ServerHost>();
    }

    public class ServerHost
    {
        public string Host { get; set; }
        public bool AlwaysReachable { get; set; }
    }
}
