/*
 * Command for protocol byte 2; the base class parses its queue line, and it adds no fields of its
 * own.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Command
{
    public class LprCommandReceivePrinterJobMessage : LprCommandMessage
    {
        public LprCommandReceivePrinterJobMessage(LprContext context) : base(LprCommandMessageType.ReceivePrinterJob, context)
        {
        }
    }
}
