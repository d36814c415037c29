/*
 * Settings read by LprServer: the first port to try, the listener backlog, and whether each
 * connection's messages are logged to a file.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon
{
    public class LprServerConfig
    {
        /// <summary>
        /// The default LPR port is 515, but really we need root right to bind on it.
        /// Use 1515 as default fallback.
        /// </summary>
        public int Port { get; set; } = 1515;

        public int MaxNumberOfConnections { get; set; } = 10;

        public bool IsLoggingEnabled { get; set; } = false;
    }
}
