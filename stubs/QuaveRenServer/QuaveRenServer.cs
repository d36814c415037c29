// Stand-in for the QuaveRen server (which can't be had here): answers the client's REST calls and
// takes IPP Print-Job uploads on http://127.0.0.1:{Port}/. Tokens and sessions live only in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace QuaveRen.Server.StandIn
{
    public class QuaveRenServer : IDisposable
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        private readonly ServerSettings _settings;
        private readonly string _jobFolder;
        private readonly object _mutex = new object();
        private readonly Dictionary<string, string> _loginTokens = new Dictionary<string, string>();
        private readonly HashSet<string> _sessions = new HashSet<string>();
        private readonly List<ReceivedJob> _jobs = new List<ReceivedJob>();

        private int _lastJobId;
        private HttpListener _listener;
        private Thread _worker;

        public QuaveRenServer(ServerSettings settings)
        {
            _settings = settings;
            _jobFolder = Path.GetFullPath(settings.JobFolder);
        }

        public void Start()
        {
            Directory.CreateDirectory(_jobFolder);
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + _settings.Port + "/");
            _listener.Start();
            _worker = new Thread(Listen);
            _worker.IsBackground = true;
            _worker.Start();
        }

        public void Stop()
        {
            if (_listener == null)
            {
                return;
            }
            _listener.Close();
            _worker.Join();
            _listener = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was closed by Stop.
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            string path = request.Url.AbsolutePath;
            string result;
            try
            {
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                if (request.HttpMethod != "POST")
                {
                    result = Send(response, 405, null, null);
                }
                else if (path == "/api/client/get-login-token")
                {
                    result = GetLoginToken(request, response);
                }
                else if (path == "/api/client/start-session")
                {
                    result = StartSession(response);
                }
                else if (path == "/api/client/get-config")
                {
                    result = GetConfig(request, Encoding.UTF8.GetString(body.ToArray()), response);
                }
                else if (path == "/api/client/get-jobs")
                {
                    result = GetJobs(request, Encoding.UTF8.GetString(body.ToArray()), response);
                }
                else
                {
                    result = PrintJob(request, body.ToArray(), response);
                }
            }
            catch (Exception e)
            {
                result = "400 (" + e.Message + ")";
                try
                {
                    Send(response, 400, null, null);
                }
                catch (Exception)
                {
                    // The answer had already gone out or the client left.
                }
            }
            Console.WriteLine("{0} {1} -> {2}", request.HttpMethod, path, result);
        }

        private string GetLoginToken(HttpListenerRequest request, HttpListenerResponse response)
        {
            string login = null;
            string password = null;
            string header = request.Headers["Authorization"];
            if (header != null && header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                    int colon = pair.IndexOf(':');
                    if (colon > 0)
                    {
                        login = pair.Substring(0, colon);
                        password = pair.Substring(colon + 1);
                    }
                }
                catch (FormatException)
                {
                }
            }
            if (login == null || !_settings.Users.Any(u => u.Login == login && u.Password == password))
            {
                return Send(response, 401, null, null);
            }
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            lock (_mutex)
            {
                _loginTokens[token] = login;
            }
            return SendJson(response, new { login, token }) + " for " + login;
        }

        private string StartSession(HttpListenerResponse response)
        {
            byte[] token = RandomNumberGenerator.GetBytes(16);
            byte[] sessionCode;
            using (Aes aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(_settings.SharedKey);
                sessionCode = aes.EncryptEcb(token, PaddingMode.None);
            }
            lock (_mutex)
            {
                _sessions.Add(Convert.ToBase64String(token));
            }
            return SendJson(response, new { sessionCode = Convert.ToBase64String(sessionCode) });
        }

        private string GetConfig(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            if (!HasSession(request))
            {
                return Send(response, 401, null, null);
            }
            string profileName = (string)JObject.Parse(body)["profileName"];
            ServerProfile profile;
            if (profileName == null || !_settings.Profiles.TryGetValue(profileName, out profile))
            {
                return Send(response, 404, null, null) + " for profile " + profileName;
            }
            return SendJson(response, profile) + " for profile " + profileName;
        }

        private string GetJobs(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            if (!HasSession(request))
            {
                return Send(response, 401, null, null);
            }
            JObject query = JObject.Parse(body);
            string owner = (string)query["cardNumber"] ?? (string)query["loginName"];
            List<object> jobs;
            lock (_mutex)
            {
                jobs = _jobs.Where(j => j.Owner == owner)
                    .Select(j => (object)new
                    {
                        identifier = j.Id.ToString(),
                        printed = false,
                        documentName = j.Name,
                        timestamp = j.Timestamp
                    })
                    .ToList();
            }
            return SendJson(response, new { detailedInfoAvailable = false, jobs }) + " with " + jobs.Count + " job(s) for " + owner;
        }

        private string PrintJob(HttpListenerRequest request, byte[] body, HttpListenerResponse response)
        {
            IppRequest ipp = IppRequest.Parse(body);
            string user;
            string jobName;
            ipp.Attributes.TryGetValue("requesting-user-name", out user);
            ipp.Attributes.TryGetValue("job-name", out jobName);

            string header = request.Headers["Authorization"];
            if (header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                string owner;
                lock (_mutex)
                {
                    _loginTokens.TryGetValue(header.Substring(7).Trim(), out owner);
                }
                if (owner == null || owner != user)
                {
                    return Send(response, 401, null, null) + " for " + user;
                }
            }
            else if (user == null || !_settings.CardNumbers.Contains(user))
            {
                return SendIpp(response, IppResponse.NotAuthorized, ipp.RequestId, null) + " for " + user;
            }
            if (ipp.OperationId != 0x0002)
            {
                return SendIpp(response, IppResponse.OperationNotSupported, ipp.RequestId, null);
            }

            var job = new ReceivedJob { Owner = user, Timestamp = DateTime.UtcNow };
            lock (_mutex)
            {
                job.Id = ++_lastJobId;
                string fileName = Path.GetFileName(jobName ?? "");
                if (fileName.Length == 0)
                {
                    fileName = "job-" + job.Id;
                }
                job.Name = string.IsNullOrEmpty(jobName) ? fileName : jobName;
                File.WriteAllBytes(Path.Combine(_jobFolder, fileName), ipp.Document);
                _jobs.Add(job);
            }
            return SendIpp(response, IppResponse.Ok, ipp.RequestId, job.Id)
                + " job " + job.Id + " '" + job.Name + "' (" + ipp.Document.Length + " bytes) for " + user;
        }

        private bool HasSession(HttpListenerRequest request)
        {
            string token = request.Headers["Session-Token"];
            lock (_mutex)
            {
                return token != null && _sessions.Contains(token);
            }
        }

        private static string SendIpp(HttpListenerResponse response, short status, int requestId, int? jobId)
        {
            Send(response, 200, "application/ipp", IppResponse.Build(status, requestId, jobId));
            return "200 IPP 0x" + status.ToString("X4");
        }

        private static string SendJson(HttpListenerResponse response, object value)
        {
            string json = JsonConvert.SerializeObject(value, JsonSettings);
            return Send(response, 200, "application/json", Encoding.UTF8.GetBytes(json));
        }

        private static string Send(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            if (body != null)
            {
                response.ContentType = contentType;
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
            return status.ToString();
        }

        private class ReceivedJob
        {
            public int Id { get; set; }
            public string Owner { get; set; }
            public string Name { get; set; }
            public DateTime Timestamp { get; set; }
        }
    }
}
