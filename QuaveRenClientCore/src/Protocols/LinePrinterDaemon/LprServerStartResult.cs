/*
 * Carries the port that LprServer actually bound, which may lie above the configured one.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon
{
    public class LprServerStartResult
    {
        public LprServerStartResult(int port)
        {
            LprServerPort = port;
        }

        public int LprServerPort { get; }
    }
}
