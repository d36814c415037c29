/*
 * Command for protocol byte 3; List is the second token of the command line, or null when only the
 * queue name was sent.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Command
{
    public class LprCommandSendShortQueueStateMessage : LprCommandMessage
    {
        public LprCommandSendShortQueueStateMessage(LprContext context) : base(LprCommandMessageType.SendShortQueueState, context)
        {
        }

        public string List => Contents.Length > 1 ? Contents[1] : null;
    }
}
