/*
 * Receive subcommand for byte 1; it reads nothing beyond the type byte.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Receive
{
    public class LprReceiveAbortJobMessage : LprReceiveMessage
    {
        public LprReceiveAbortJobMessage(LprContext context) : base(LprReceiveMessageType.AbortJob)
        {
        }
    }
}
