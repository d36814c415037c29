/*
 * Common base of the three receive subcommands; it only fixes the message type to
 * LprReceiveMessageType.
 */
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Receive
{
    public abstract class LprReceiveMessage : LprMessage<LprReceiveMessageType>
    {
        protected LprReceiveMessage(LprReceiveMessageType type) : base(type)
        {
        }
    }
}
