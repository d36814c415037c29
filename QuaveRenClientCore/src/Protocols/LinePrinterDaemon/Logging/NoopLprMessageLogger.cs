/*
 * An ILprMessageLogger whose every method does nothing, so contexts and bytes are dropped and
 * disposing it frees nothing.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Logging
{
    public class NoopLprMessageLogger : ILprMessageLogger
    {
        public void BeginContext(string context)
        {
        }

        public void EndContext(string context)
        {
        }

        public void Append(byte value)
        {
        }

        public void Dispose()
        {
        }
    }
}
