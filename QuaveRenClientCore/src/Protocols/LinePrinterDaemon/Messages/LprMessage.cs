/*
 * Message base classes. The non-generic one lets LprMessageType<TMessage> constrain its message
 * type without naming a type argument. The generic one stores the message type, whose description
 * becomes the default ToString.
 */
using System;

namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages
{
    public abstract class LprMessage
    {
        protected LprMessage()
        {
        }
    }

    public abstract class LprMessage<TMessageType> : LprMessage
        where TMessageType : LprMessageType
    {
        public TMessageType Type { get; }

        protected LprMessage(TMessageType type)
        {
            Type = type;
        }

        public override string ToString()
        {
            return Type.ToString();
        }
    }
}
