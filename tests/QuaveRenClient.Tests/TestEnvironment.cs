using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using QuaveRen.Client.Core;
using QuaveRen.Client.Core.Runtime.Authorization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaveRen.Client.Tests
{
    /// <summary>
    /// App and AppFolders are fixed at first use: the run gets one working directory (with its
    /// config.json) and one data home before anything touches them.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "quaveren-tests-" + Guid.NewGuid().ToString("N"));

        public static readonly string WorkingDirectory = Path.Combine(Root, "work");

        [ModuleInitializer]
        internal static void Initialize()
        {
            Directory.CreateDirectory(WorkingDirectory);
            Directory.CreateDirectory(Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("HOME", Root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            Directory.SetCurrentDirectory(WorkingDirectory);
        }

        /// <summary>
        /// Writes config.json and starts App with it; printers is the JSON array of printers.
        /// </summary>
        public static App StartApp(int serverPort = 9, string loginMode = "KeyNumber", string printers = "[]",
            string tokenStorage = "Memory", bool lprLogging = false)
        {
            WriteConfig(WorkingDirectory, serverPort, 16515, loginMode, printers, tokenStorage, lprLogging);
            // Each start opens a new LPR server; the one before is closed so the ports stay free.
            App.Current.LprServer?.Stop();
            App.Current.Start(new FallbackAuthorizer());
            return App.Current;
        }

        public static void WriteConfig(string directory, int serverPort, int lprPort, string loginMode = "KeyNumber",
            string printers = "[]", string tokenStorage = "Memory", bool lprLogging = false)
        {
            File.WriteAllText(Path.Combine(directory, "config.json"), @"{
  ""ServerIppUri"": ""http://127.0.0.1:" + serverPort + @""",
  ""ServerClientUri"": ""http://127.0.0.1:" + serverPort + @"/api/client"",
  ""ProfileName"": ""default"",
  ""LoginMode"": """ + loginMode + @""",
  ""CardNumberMode"": ""SingleTemporary"",
  ""LoginTokenStorageMode"": """ + tokenStorage + @""",
  ""LprServerConfig"": { ""Port"": " + lprPort + @", ""IsLoggingEnabled"": " + (lprLogging ? "true" : "false") + @" },
  ""Printers"": " + printers + @"
}");
        }

        /// <summary>
        /// Sends the bytes to an LPR server and returns what it answered until it closed.
        /// </summary>
        public static byte[] SendLpr(int port, params byte[][] parts)
        {
            using (var client = new TcpClient("127.0.0.1", port))
            using (var stream = client.GetStream())
            using (var answer = new MemoryStream())
            {
                stream.ReadTimeout = 10000;
                foreach (var part in parts)
                {
                    stream.Write(part, 0, part.Length);
                    // Each part of a job is acknowledged with one byte before the next is sent.
                    int ack;
                    try
                    {
                        ack = stream.ReadByte();
                    }
                    catch (IOException)
                    {
                        ack = -1;
                    }
                    if (ack < 0)
                    {
                        break;
                    }
                    answer.WriteByte((byte)ack);
                }
                return answer.ToArray();
            }
        }

        /// <summary>
        /// The fallback printer commands run nothing, so no command may reach this.
        /// </summary>
        private class FallbackAuthorizer : IAuthorizer, IAuthorization
        {
            public IAuthorization Authorize()
            {
                return this;
            }

            public int GroupExecute(string group, string app, params string[] arguments)
            {
                throw new InvalidOperationException("Unexpected command: " + app);
            }

            public int RootExecute(string app, params string[] arguments)
            {
                throw new InvalidOperationException("Unexpected command: " + app);
            }

            public void Dispose()
            {
            }
        }
    }
}
