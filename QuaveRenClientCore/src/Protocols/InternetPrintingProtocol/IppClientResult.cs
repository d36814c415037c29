/*
 * Outcome of a send, which SendPrintJob maps to the job's next state.
 */
namespace QuaveRen.Client.Core.Protocols.InternetPrintingProtocol
{
    public enum IppClientResult
    {
        IppSuccess,
        IppAuthenticationRequired,
        IppError
    }
}
