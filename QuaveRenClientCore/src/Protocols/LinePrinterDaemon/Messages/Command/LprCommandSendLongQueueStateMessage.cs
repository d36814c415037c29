/*
 * Command for protocol byte 4; List is the second token of the line, or null when only the queue
 * was sent.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Command
{
    public class LprCommandSendLongQueueStateMessage : LprCommandMessage
    {
        public LprCommandSendLongQueueStateMessage(LprContext context) : base(LprCommandMessageType.SendLongQueueState, context)
        {
        }

        public string List => Contents.Length > 1 ? Contents[1] : null;
    }
}
