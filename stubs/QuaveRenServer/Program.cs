// Stand-in for the QuaveRen server (which can't be had here): runs it until Ctrl+C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace QuaveRen.Server.StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            ServerSettings settings = ServerSettings.Load(args.Length > 0 ? args[0] : "server-settings.json");
            var exit = new ManualResetEventSlim();
            Action<PosixSignalContext> onSignal = context =>
            {
                context.Cancel = true;
                exit.Set();
            };
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            using (var server = new QuaveRenServer(settings))
            {
                server.Start();
                Console.WriteLine("QuaveRen server stand-in listening on http://127.0.0.1:{0}/", settings.Port);
                exit.Wait();
            }
        }
    }
}
