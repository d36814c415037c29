/*
 * An end-to-end test that runs the built macOS client as a child process through dotnet, next to a
 * QuaveRenServer. It drives the UI by writing text commands to stdin and reading the lines the app
 * prints. The app gets its own folder, with a config that points at the server and a free LPR
 * port. A job is printed over LPR and an unknown card is refused. The known card then uploads the
 * job, which is checked through the file in the server's job folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using QuaveRen.Server.StandIn;
using Xunit;

namespace QuaveRen.Client.Tests
{
    /// <summary>
    /// The built macOS app (AppKit stand-in, driven via stdin) uploads an LPR job after a card login.
    /// </summary>
    public class MacOsAppEndToEndTests
    {
        [Fact]
        public void PrintedJobIsUploadedAfterCardNumberLogin()
        {
            // A fresh folder per run keeps config, data and logs apart from other runs.
            var root = Directory.CreateDirectory(Path.Combine(TestEnvironment.Root, "macos-" + Guid.NewGuid().ToString("N"))).FullName;
            var settings = ServerJobTests.ServerSettingsFor(ServerJobTests.FreePort());
            var lprPort = ServerJobTests.FreePort();
            TestEnvironment.WriteConfig(root, settings.Port, lprPort);

            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = root, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(AppDll());
            // HOME and XDG_DATA_HOME point into that folder so the app's stored data stays there.
            // LANG=C keeps the locale from depending on the machine.
            start.Environment["HOME"] = root;
            start.Environment["XDG_DATA_HOME"] = Path.Combine(root, "data");
            start.Environment["LANG"] = "C";
            var output = new List<string>();
            // Lines arrive on another thread through OutputDataReceived, so every read takes the
            // same lock as the handler.
            bool Shown(string text) { lock (output) return output.Any(l => l.Contains(text)); }
            string Log() { lock (output) return string.Join("\n", output); }
            // Finds the last echo of the command and asks whether an exactly equal line follows
            // it, so a sheet shown before that command doesn't count.
            bool ShownAfter(string command, string text) { lock (output) { var at = output.LastIndexOf(command); return at >= 0 && output.Skip(at).Contains(text); } }

            using (var server = new QuaveRenServer(settings))
            using (var app = new Process { StartInfo = start })
            {
                server.Start();
                // Attached before Start so that no line is lost. A null Data value marks the end
                // of the output.
                app.OutputDataReceived += (_, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
                app.Start();
                app.BeginOutputReadLine();
                try
                {
                    Assert.True(WaitUntil(() => Shown("[window] ViewController")), "window not shown:\n" + Log());

                    var data = Encoding.ASCII.GetBytes("%!PS-Adobe-3.0\n%%Title: e2e\nshowpage\n");
                    TestEnvironment.SendLpr(lprPort, LprServerTests.Job("e2e.ps", data, false));
                    Assert.True(WaitUntil(() => Shown("JobName=\"e2e.ps\" JobDescription=\"Queue: QuaveRen, State: Added\"")), "job not shown:\n" + Log());

                    // An unknown card is refused, and the app asks for the card again.
                    app.StandardInput.WriteLine("click UploadClicked");
                    app.StandardInput.WriteLine("type CardNumberView 7654321");
                    app.StandardInput.WriteLine("click OkClicked");
                    app.StandardInput.Flush();
                    // After the unknown card 7654321, the card sheet must appear again after the
                    // last OkClicked.
                    Assert.True(WaitUntil(() => ShownAfter("> click OkClicked", "[sheet] LoginViaCardNumberViewController")), "card not asked again:\n" + Log());

                    app.StandardInput.WriteLine("type CardNumberView 1234567");
                    app.StandardInput.WriteLine("click OkClicked");
                    app.StandardInput.Flush();

                    var received = Path.Combine(settings.JobFolder, "e2e.ps");
                    // The upload counts as seen once the file named after the job holds exactly
                    // the printed bytes.
                    Assert.True(WaitUntil(() => File.Exists(received) && File.ReadAllBytes(received).SequenceEqual(data)), "job not uploaded:\n" + Log());
                }
                finally
                {
                    // Kill(true) also ends child processes, and the ten-second bound keeps the
                    // test from hanging.
                    if (!app.HasExited) app.Kill(true);
                    app.WaitForExit(10000);
                }
            }
        }

        /// <summary>tests/QuaveRenClient.Tests/bin/{Config}/net10.0 -> QuaveRenClientmacOS/bin/{Config}/net10.0</summary>
        private static string AppDll()
        {
            // From .../tests/QuaveRenClient.Tests/bin/Debug/net10.0, five Parent steps reach the
            // repository root. Debug and net10.0 are then reused for the app's path.
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var repository = output.Parent.Parent.Parent.Parent.Parent.FullName;
            return Path.Combine(repository, "QuaveRenClientmacOS", "bin", output.Parent.Name, output.Name, "QuaveRenClientmacOS.dll");
        }

        private static bool WaitUntil(Func<bool> condition)
        {
            // Polls every 100 ms for up to 30 s and returns false instead of throwing, so the
            // caller's assertion can attach the app log.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline) return false;
                Thread.Sleep(100);
            }
            return true;
        }
    }
}
