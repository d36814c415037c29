/*
 * Holds the single process-wide client instance and wires its parts together at startup. Start
 * loads configuration, builds the print job, card number and login token stores, the IPP clients
 * and the LPR server, installs the printers that point at the LPR server's port, and connects the
 * REST communicator, whose remote configuration updates are applied to the loaded configuration.
 * The other instance methods read these properties, so they need Start to have completed first.
 * Print jobs move through states held in PrintJobStorage: ResetFailedPrintJobs turns Error into
 * Added, and SendPendingPrintJobsAndRefreshAfterwardsAsync sends Added jobs, marks them Done and
 * finally deletes all Done jobs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuaveRen.Client.Core.Communication;
using QuaveRen.Client.Core.Configuration;
using QuaveRen.Client.Core.Configuration.Models;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Data.Storage;
using QuaveRen.Client.Core.Exceptions;
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Http;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Messaging;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon;
using QuaveRen.Client.Core.Protocols.QuaveRenRest;
using QuaveRen.Client.Core.Protocols.QuaveRenRest.Http;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Printers;
using QuaveRen.Client.Core.Runtime.Printers.DriverSource;
using QuaveRen.Client.Core.Runtime.Printers.Exceptions;

namespace QuaveRen.Client.Core
{
    public class App
    {
        
        /// <summary>
        /// Created once when the type initializes; the private constructor keeps this the only
        /// instance.
        /// </summary>
        public static App Current { get; } = new App();

        private static readonly Logger Logger = LoggerManager.For<App>();

        private App() {}
        
        public Config Configuration { get; private set; }
        
        public IPrintJobStorage PrintJobStorage { get; private set; }
        
        public ICardNumberStorage CardNumberStorage { get; private set; }
        
        public ILoginTokenStorage LoginTokenStorage { get; private set; }

        public LprServer LprServer { get; private set; }

        public IIppHttpClient IppHttpClient { get; private set; }

        public IppClient IppClient { get; private set; }
        
        public PrinterManager PrinterManager { get; private set; }
        
        public QuaveRenCommunicator QuaveRen { get; private set; }
        
        /// <summary>
        /// Starts the QuaveRen client
        /// </summary>
        /// <exception cref="QuaveRenClientException">on fatal client error</exception>
        public void Start(IAuthorizer authorizer)
        {
            Logger.Info("Starting application...");
            // Any failure is surfaced as QuaveRenClientException, so callers need only catch that
            // one type.
            try
            {
                // load configuration
                Configuration = ConfigParser.LoadApplicationConfiguration();
                
                // get login token storage mode
                var storageMode = Configuration.LoginTokenStorageMode;
                Logger.Info("Will use login storage: " + storageMode);
                
                // load local storage adapters
                PrintJobStorage = Data.Storage.PrintJobStorage.PersistentStorage();
                CardNumberStorage = Data.Storage.CardNumberStorage.PersistentStorage();

                // load login token
                LoginTokenStorage = storageMode.CreateStorage();

                // prepare ipp http client
                IppHttpClient = new IppHttpClient(LoginTokenStorage);
                // The HTTP client was given the login token store and the IPP client gets the same
                // PrintJobStorage the LPR server receives next, so both stores must exist before
                // this point.
                IppClient = new IppClient(IppHttpClient, PrintJobStorage);

                // prepare lpr socket server
                LprServer = new LprServer(Configuration.LprServerConfig, PrintJobStorage);
                // Starting the server yields the port it listens on, and the printer setup below
                // needs that port, so the server has to start before PrinterManager runs.
                var lprServerStart = LprServer.Start();

                // add required printers for LPR port over lpr-api via the printer-manager
                PrinterManager = new PrinterManager(authorizer,
                    new EmbeddedDriverStreamSource(),
                    new PackagedDriverStreamSource());
     
                // The configuration supplies the printer definitions for the port reported by the
                // started server, so a queue set up earlier for another port is replaced; driver
                // or command failures raised here are wrapped by the catch below.
                PrinterManager.AddLprPrintersIfRequired(
                    Configuration.GetPrintersForLprPort(lprServerStart.LprServerPort));

                // The REST client and the communicator both read the same Configuration instance
                // loaded above.
                var client = new QuaveRenRestClient(new QuaveRenHttpClient(), Configuration);
                QuaveRen = new QuaveRenCommunicator(client, Configuration);
                // The handler reads the Configuration property when the event fires, so updates go
                // to whatever configuration object is current at that moment.
                QuaveRen.RemoteConfigurationReceived += (sender, config) =>
                {
                    Configuration.Update(config);
                };
            }
            catch (QuaveRenClientException)
            {
                // Already the client's own type, so it is rethrown unchanged with its message and
                // stack.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception is wrapped with its type name and message, e.g. a missing
                // file gives "Unhandled core exception of type FileNotFoundException with message:
                // ...", and the original is kept as the inner exception.
                throw new QuaveRenClientException("Unhandled core exception of type " + e.GetType().Name + " with message: " + e.Message,
                    e);
            }
        }

        /// <summary>
        /// Reads the IPP login token from the store chosen in Start; before Start this fails
        /// because LoginTokenStorage is still null.
        /// </summary>
        public LoginToken GetCachedIppLoginData()
        {
            return LoginTokenStorage.GetIppLoginToken();
        }
        
        /// <summary>
        /// Resets failed print jobs so they are sent again
        /// </summary>
        public void ResetFailedPrintJobs()
        {
            // ToArray takes a fixed snapshot, so the state changes made in the loop do not alter
            // the set being iterated and the logged count is exact.
            var failedPrintJobs = PrintJobStorage.GetAllJobs(PrintJob.States.Error).ToArray();
            Logger.Info("Reseting {0} failed print job(s)...", failedPrintJobs.Length);
            foreach (var printJob in failedPrintJobs)
            {
                // Added is the state SendPendingPrintJobsAndRefreshAfterwardsAsync picks up, so
                // reset jobs go out on its next run.
                PrintJobStorage.SetJobState(printJob, PrintJob.States.Added);
            }
        }

        public void AuthenticateViaIpp(string username, string password)
        {
            // Null and empty strings are both rejected before any request is made.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                throw new QuaveRenClientException("Please provide valid login data for IPP authentication");
            }
            
            Logger.Info("Executing IPP authentication for user: {0}", username);
            var loginUri = Configuration.ServerIppUri + "/api/client/get-login-token";
            var loginRequest = new IppHttpAuthRequest(loginUri, username, password);
            var loginResponse = IppHttpClient.Authenticate(loginRequest);
            // Only IsValid is checked and nothing is returned, so success is signalled by the
            // absence of an exception.
            if (!loginResponse.IsValid)
            {
                throw new QuaveRenClientAuthenticationException("Invalid authentication request");
            }
        }

        /// <summary>
        /// Sends every job in state Added one after another with the same credentials and stops at
        /// the first result other than IppSuccess, returning it at once. With three pending jobs
        /// where the second fails, the first is already Done, the second and third stay Added, and
        /// no Done jobs are purged on that call. After a full run it waits timeout milliseconds and
        /// then deletes all Done jobs, including any left from earlier runs.
        /// </summary>
        public async Task<IppClientResult> SendPendingPrintJobsAndRefreshAfterwardsAsync(IppClientCredentials credentials, int timeout)
        {
            // load all pending print jobs
            var pending = PrintJobStorage.GetAllJobs(PrintJob.States.Added).ToArray();
            Logger.Info("Found {0} pending print job(s), will try to deliver jobs to quaveren server...", pending.Length);

            var uri = Configuration.ServerIppUri;
            foreach (var job in pending)
            {
                Logger.Info("Sending print job: {0} to server: {1}", job.JobName, uri);
                var response = IppClient.SendPrintJob(new IppClientMessage(uri, job, credentials));
                if (response != IppClientResult.IppSuccess)
                {
                    return response;
                }
                
                Logger.Info("Job send successfully. Will mark job as done...");
                // Marked Done right after a successful send, so a later failure in this loop does
                // not cause the job to be sent again.
                PrintJobStorage.SetJobState(job, PrintJob.States.Done);
                // Spaces successive sends by half a second; the pause also follows the last job.
                await Task.Delay(500);
            }
            
            // wait for x-seconds until "purge" all done file
            await Task.Delay(timeout);
            // Task.Delay takes milliseconds here; a timeout of -1 waits forever, and other
            // negative values throw ArgumentOutOfRangeException before any job is deleted.
            PrintJobStorage.DeletePrintJobs(PrintJob.States.Done);
            return IppClientResult.IppSuccess;
        }
        
        /// <summary>
        /// Calls the start session-endpoint at the server
        /// </summary>
        /// <exception cref="QuaveRenClientException">if an error occurred</exception>
        public void StartSession()
        {
            // Delegates to the communicator created in Start.
            QuaveRen.StartSession();
        }
        
        /// <summary>
        /// Gets the remote configuration and overrides "very" local configuration property
        /// </summary>
        /// <exception cref="QuaveRenClientException">if an error occurred</exception>
        public void GetRemoteConfiguration()
        {
            // If the communicator raises RemoteConfigurationReceived, the handler registered in
            // Start applies the received values through Configuration.Update.
            QuaveRen.GetRemoteConfiguration();
        }

        /// <summary>
        /// Resets the client configuration
        /// </summary>
        public void Stop()
        {
            Logger.Info("Stopping application...");
            // Only these four properties are cleared; the token stores, IPP HTTP client, LPR
            // server and printer manager keep their references, and a later Start replaces all of
            // them.
            Configuration = null;
            PrintJobStorage = null;
            IppClient = null;
            QuaveRen = null;
        }
    }
}
