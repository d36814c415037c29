/*
 * Runs external programs on macOS, first as the current user and then through a macOS Security
 * authorization that launches them with administrator rights. MacOsAuthorizer.Authorize creates a
 * fresh authorization reference and wraps it in a MacOsAuthorization, which holds it until
 * Dispose. GroupExecute checks group membership with the id tool, but only to log the result. It
 * then runs the program normally and falls back to RootExecute when the exit code is nonzero.
 */
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using Security;

namespace QuaveRen.Client.macOS.Runtime.Authorization
{
    /// <summary>
    /// MacOs Authorizer
    /// </summary>
    public class MacOsAuthorizer : IAuthorizer
    {
        /// <summary>
        /// Authorize
        /// </summary>
        /// <returns></returns>
        public IAuthorization Authorize()
        {
            // Each call creates a new authorization with default flags, so the caller must dispose
            // the returned object to release it.
            return new MacOsAuthorization(
                Security.Authorization.Create(AuthorizationFlags.Defaults));
        }
    }
    
    /// <summary>
    /// macOS authorization
    /// </summary>
    public class MacOsAuthorization : IAuthorization
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static Logger Logger { get; } = LoggerManager.For<MacOsAuthorization>();
        
        /// <summary>
        /// Inner authorization
        /// </summary>
        private readonly Security.Authorization _authorization;

        /// <summary>
        /// Create authorization instance
        /// </summary>
        /// <param name="authorization"></param>
        public MacOsAuthorization(Security.Authorization authorization)
        {
            Logger.Info("Authorization is given...");
            _authorization = authorization;
        }
        
        /// <summary>
        /// Evaluate current user group
        /// </summary>
        /// <param name="group"></param>
        private bool EvaluateGroup(string group)
        {
            Logger.Info("Will evaluate if current user has right to access group: {0}", group);
            // Runs id with its output captured, since RedirectStandardOutput needs UseShellExecute
            // set to false.
            using var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo()
            {
                FileName = "id",
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            
            process.WaitForExit();
            
            var output = process.StandardOutput.ReadToEnd();
            
            Logger.Info("ID output: '{0}'", output);

            // Matches when the group text appears anywhere in id's output, e.g. group "admin"
            // matches output containing "(admin)".
            if (output.Contains(group))
            {
                Logger.Info("User is in group: {0}", group);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Group execute
        /// </summary>
        /// <param name="group"></param>
        /// <param name="app"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public int GroupExecute(string group, string app, params string[] arguments)
        {
            Logger.Info("Will try to execute command '{0} with current user permissions...", app);
            
            // The membership result only changes what is logged, and execution goes ahead either
            // way.
            if (!EvaluateGroup(group))
            {
                Logger.Warning("User is not in group {0}, will still try normal execution first...", group);
            }

            // Arguments are joined with single spaces into one command-line string, e.g. ["-a",
            // "b"] becomes "-a b".
            using var process = System.Diagnostics.Process.Start(app, string.Join(' ', arguments));
            
            process.WaitForExit();

            var exitCode = process.ExitCode;
            
            Logger.Info("Received exit code {0} for app {1} with group execution...", exitCode, app);

            // Only exit code 0 counts as success. Any other code, including one the program
            // returns on purpose, triggers a second run with root rights.
            if (exitCode == 0)
            {
                return exitCode;
            }
            
            Logger.Warning("Group execution failed, will try to use root execution now...");

            return RootExecute(app, arguments);
        }

        /// <summary>
        /// Root execute
        /// </summary>
        /// <param name="app"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public int RootExecute(string app, params string[] arguments)
        {
            // Passes the arguments as an array to the privileged launch and returns the status of
            // that call, so GroupExecute can return either 0 or this status.
            var status = _authorization.ExecuteWithPrivileges(
                app, AuthorizationFlags.Defaults, arguments);
            
            Logger.Info("Execution of root command: {0} with arguments: {1} ended with: {2}", app, string.Join(" ", arguments), 
                status);

            return status;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Releases the wrapped authorization created by Authorize.
            _authorization.Dispose();
        }
    }
}
