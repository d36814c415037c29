/*
 * Command for protocol byte 5; it exposes the second token as Agent and the third as List, each
 * null when the line has too few tokens.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Command
{
    public class LprCommandRemoveJobsMessage : LprCommandMessage
    {
        public LprCommandRemoveJobsMessage(LprContext context) : base(LprCommandMessageType.RemoveJobs, context)
        {
        }

        public string Agent => Contents.Length > 1 ? Contents[1] : null;

        public string List => Contents.Length > 2 ? Contents[2] : null;
    }
}
