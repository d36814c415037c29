/*
 * Integration tests of uploads, logins, tokens, remote configuration and remote job lists between
 * the app and a QuaveRenServer on a free local port. xUnit builds a new instance for each test.
 * The constructor starts a server, starts the app against its port and clears added jobs, and
 * Dispose stops whichever server is current. PrintLocally prints jobs over LPR, Upload sends them
 * with card or login credentials, and Received reads the result from the server's job folder,
 * where each file is named after its job.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using QuaveRen.Client.Core;
using QuaveRen.Client.Core.Configuration.Models;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Exceptions;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Messaging;
using QuaveRen.Client.Core.Protocols.QuaveRenRest;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Exceptions;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Http;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Models;
using QuaveRen.Server.StandIn;
using Xunit;

namespace QuaveRen.Client.Tests
{
    /// <summary>
    /// Upload, login and REST jobs of App against the QuaveRen server stand-in
    /// </summary>
    public class ServerJobTests : IDisposable
    {
        /// <summary>
        /// The only card number the server accepts. ServerSettingsFor registers it.
        /// </summary>
        private const string Card = "1234567";

        private readonly ServerSettings _settings;
        /// <summary>
        /// Not readonly, because one test replaces the server and Dispose must reach the new one.
        /// </summary>
        private QuaveRenServer _server;
        private readonly App _app;

        public ServerJobTests()
        {
            _settings = ServerSettingsFor(FreePort());
            _server = new QuaveRenServer(_settings);
            _server.Start();
            _app = TestEnvironment.StartApp(_settings.Port);
            // Jobs other tests left pending would be sent first.
            _app.PrintJobStorage.DeletePrintJobs(PrintJob.States.Added);
        }

        public static int FreePort()
        {
            // Port 0 lets the system pick a free port. The listener stops before returning, so the
            // port is free only at that moment and could be taken before the server binds it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static ServerSettings ServerSettingsFor(int port)
        {
            // Each port gets its own job folder, so files from earlier runs can't satisfy
            // Received. GetRemoteConfiguration is expected to merge the default profile's config
            // text.
            return new ServerSettings
            {
                Port = port,
                SharedKey = "UExBQ0VIT0xERVJfS0VZXw==",
                Users = { new ServerUser { Login = "alice", Password = "secret" } },
                CardNumbers = { Card },
                JobFolder = Path.Combine(TestEnvironment.Root, "server-jobs-" + port),
                Profiles = { ["default"] = new ServerProfile { ConfigText = @"{""CardNumberMode"":""MutiplePermanent""}" } }
            };
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private PrintJob PrintLocally(string jobName, string data)
        {
            TestEnvironment.SendLpr(_app.LprServer.LocalLprPort, LprServerTests.Job(jobName, Encoding.UTF8.GetBytes(data), false));
            // Single requires every test to use its own job name, and the job is expected in
            // storage as soon as SendLpr returns.
            return _app.PrintJobStorage.GetAllJobs(PrintJob.States.Added).Single(j => j.JobName == jobName);
        }

        private Task<IppClientResult> Upload(IppClientCredentials credentials)
        {
            return _app.SendPendingPrintJobsAndRefreshAfterwardsAsync(credentials, 10);
        }

        private byte[] Received(string jobName)
        {
            return File.ReadAllBytes(Path.Combine(_settings.JobFolder, jobName));
        }

        [Fact]
        public async Task UploadWithCardNumberSendsEveryAddedJobAndPurgesThem()
        {
            PrintLocally("first", "first document");
            // The NUL checks that binary data is uploaded unchanged.
            PrintLocally("second", "second\0document");

            Assert.Equal(IppClientResult.IppSuccess, await Upload(IppClientCredentials.ForCardNumber(Card)));

            Assert.Equal(Encoding.UTF8.GetBytes("first document"), Received("first"));
            Assert.Equal(Encoding.UTF8.GetBytes("second\0document"), Received("second"));
            // After a successful upload the jobs are neither added nor done, which means they have
            // been removed from storage.
            Assert.Empty(_app.PrintJobStorage.GetAllJobs(PrintJob.States.Added));
            Assert.Empty(_app.PrintJobStorage.GetAllJobs(PrintJob.States.Done));
        }

        [Fact]
        public async Task UnknownCardNumberAsksForAuthenticationAndKeepsTheJob()
        {
            var job = PrintLocally("unknown card", "data");

            // The server doesn't know card 999, so the upload asks for authentication, the job
            // stays added and no file is written.
            Assert.Equal(IppClientResult.IppAuthenticationRequired, await Upload(IppClientCredentials.ForCardNumber("999")));

            Assert.Contains(_app.PrintJobStorage.GetAllJobs(PrintJob.States.Added), j => j.Id == job.Id);
            Assert.False(File.Exists(Path.Combine(_settings.JobFolder, "unknown card")));
        }

        [Fact]
        public async Task FailedUploadMarksTheJobErrorUntilReset()
        {
            // The server is stopped before printing, so the upload can't connect, returns IppError
            // and moves the job to Error. ResetFailedPrintJobs then puts it back to Added.
            _server.Dispose();
            var job = PrintLocally("no server", "data");

            Assert.Equal(IppClientResult.IppError, await Upload(IppClientCredentials.ForCardNumber(Card)));
            Assert.Contains(_app.PrintJobStorage.GetAllJobs(PrintJob.States.Error), j => j.Id == job.Id);

            _app.ResetFailedPrintJobs();
            Assert.Contains(_app.PrintJobStorage.GetAllJobs(PrintJob.States.Added), j => j.Id == job.Id);
        }

        [Fact]
        public async Task LoginCachesTheTokenThatUploadsUse()
        {
            // The app caches the login, and the upload later passes only the login name, so it
            // depends on that cache.
            _app.AuthenticateViaIpp("alice", "secret");
            Assert.Equal("alice", _app.GetCachedIppLoginData().Login);
            PrintLocally("by login", "login document");

            Assert.Equal(IppClientResult.IppSuccess, await Upload(IppClientCredentials.ForLogin("alice")));
            Assert.Equal(Encoding.UTF8.GetBytes("login document"), Received("by login"));
        }

        [Fact]
        public void LoginIsRefusedForWrongOrMissingData()
        {
            Assert.Throws<QuaveRenClientAuthenticationException>(() => _app.AuthenticateViaIpp("alice", "wrong"));
            // Assert.Throws matches the exact type. A wrong password raises the authentication
            // exception and an empty one the base client exception, and neither caches a login.
            Assert.Throws<QuaveRenClientException>(() => _app.AuthenticateViaIpp("alice", ""));
            Assert.Null(_app.GetCachedIppLoginData());
        }

        [Fact]
        public void PersistentTokenOutlivesARestart()
        {
            // These are two separate starts with Persistent token storage, and the second finds
            // the login that the first cached.
            TestEnvironment.StartApp(_settings.Port, tokenStorage: "Persistent").AuthenticateViaIpp("alice", "secret");

            Assert.Equal("alice", TestEnvironment.StartApp(_settings.Port, tokenStorage: "Persistent").GetCachedIppLoginData().Login);
        }

        [Fact]
        public async Task TokenTheServerForgotIsDropped()
        {
            _app.AuthenticateViaIpp("alice", "secret");
            _server.Dispose();
            // A new server with the same settings doesn't know the old server's token. The upload
            // therefore asks for authentication, the cached login is dropped and the job is kept.
            _server = new QuaveRenServer(_settings);
            _server.Start();
            var job = PrintLocally("forgotten token", "data");

            Assert.Equal(IppClientResult.IppAuthenticationRequired, await Upload(IppClientCredentials.ForLogin("alice")));
            Assert.Null(_app.GetCachedIppLoginData());
            Assert.Contains(_app.PrintJobStorage.GetAllJobs(PrintJob.States.Added), j => j.Id == job.Id);
        }

        [Fact]
        public void RemoteConfigurationIsMergedAfterTheSessionStarts()
        {
            // The session must exist before the remote configuration is requested. The default
            // profile changes only CardNumberMode, so LoginMode keeps its local value.
            _app.StartSession();
            _app.GetRemoteConfiguration();

            Assert.Equal(CardNumberMode.MutiplePermanent, App.Current.Configuration.CardNumberMode);
            Assert.Equal(LoginMode.KeyNumber, App.Current.Configuration.LoginMode);
        }

        [Fact]
        public void RemoteConfigurationNeedsSessionAndKnownProfile()
        {
            // The request fails without a session. It also fails with a session but an unknown
            // profile, and in that case CardNumberMode stays SingleTemporary.
            Assert.Throws<QuaveRenClientRestException>(() => _app.GetRemoteConfiguration());

            _app.StartSession();
            _app.Configuration.ProfileName = "unknown";
            Assert.Throws<QuaveRenClientRestException>(() => _app.GetRemoteConfiguration());
            Assert.Equal(CardNumberMode.SingleTemporary, _app.Configuration.CardNumberMode);
        }

        [Fact]
        public async Task RemoteJobListShowsTheJobsOfTheCard()
        {
            PrintLocally("listed", "data");
            await Upload(IppClientCredentials.ForCardNumber(Card));
            // A separate REST client, built from the app's configuration and holding its own
            // session, reads the server's job list by card.
            var client = new QuaveRenRestClient(new QuaveRenHttpClient(), _app.Configuration);
            client.StartSession(new EmptyClientMessage());

            var jobs = client.GetRemotePrintJobs(JobListRequest.ByCardNumber(Card)).Jobs;

            // The uploaded job is listed under its document name and is not yet printed. An
            // unknown card gets an empty list.
            Assert.Contains(jobs, j => j.DocumentName == "listed" && !j.Printed);
            Assert.Empty(client.GetRemotePrintJobs(JobListRequest.ByCardNumber("999")).Jobs);
        }
    }
}
