/*
 * Wraps a macOS Security authorization so the client can run a tool with elevated privileges and
 * log the outcome of each run. The wrapper takes ownership of the authorization it is handed, so
 * disposing the wrapper disposes that authorization.
 */
using QuaveRen.Client.Core.Logging;
using QuaveRen.Client.Core.Runtime.Authorization;
using QuaveRen.Client.Core.Runtime.Authorization.Exceptions;
using Security;

namespace QuaveRen.Client.macOS.Runtime.Authorization
{
    public class MacOsAuthorization : IAuthorization
    {
        private static Logger Logger { get; } = LoggerManager.For<MacOsAuthorization>();
        
        private readonly Security.Authorization _authorization;

        public MacOsAuthorization(Security.Authorization authorization)
        {
            Logger.Info("Authorization is given...");
            _authorization = authorization;
        }

        public void Execute(string app, params string[] arguments)
        {
            // The returned status is only written to the log, and Execute does not pass it back to
            // the caller.
            var result = _authorization.ExecuteWithPrivileges(app, AuthorizationFlags.Defaults, arguments);
            Logger.Info($"Execution of command: {app} with arguments: {string.Join(" ", arguments)} ended with: {result}");
        }

        public void Dispose()
        {
            _authorization.Dispose();
        }
    }
}
