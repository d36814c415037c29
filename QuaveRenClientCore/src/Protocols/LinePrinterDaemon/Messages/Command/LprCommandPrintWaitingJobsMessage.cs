/*
 * Command for protocol byte 1; it carries only the queue name and tokens parsed by
 * LprCommandMessage.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Command
{
    public class LprCommandPrintWaitingJobsMessage : LprCommandMessage
    {
        public LprCommandPrintWaitingJobsMessage(LprContext context) : base(LprCommandMessageType.PrintWaitingJobs, context)
        {
        }
    }
}
