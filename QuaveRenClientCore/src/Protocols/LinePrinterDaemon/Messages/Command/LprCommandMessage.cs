/*
 * Base for LPR command messages: the constructor reads one line from the context and splits it on
 * whitespace, dropping empty tokens, and the first token becomes the queue name.
 */
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Exceptions;
using QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages;
using System;
using System.Collections.Generic;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Command
{
    public abstract class LprCommandMessage : LprMessage<LprCommandMessageType>
    {
        protected LprCommandMessage(LprCommandMessageType type, LprContext context) : base(type)
        {
            // Example: "lp  alice 12" gives Contents ["lp", "alice", "12"] and Queue "lp"; a blank
            // or whitespace-only line yields no tokens and throws.
            Contents = context.ReadLprString().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

            if (Contents.Length == 0)
            {
                throw new QuaveRenClientLprDataException("LPR command message must contain queue name");
            }
            Queue = Contents[0];
        }

        public string Queue { get; }
        public string[] Contents { get; }

        public override string ToString()
        {
            return Type?.ToString() + " with content: " + string.Join(" ", Contents);
        }
    }
}
