/*
 * Returns the first message in array order that is a TMessage or a subclass of it, or null when
 * there is none; a null array throws.
 */
namespace QuaveRen.Client.Core.Protocols.LinePrinterDaemon.Messages.Receive.Extensions
{
    public static class LprReceiveMessageExtensions
    {
        public static TMessage FindMessageOfType<TMessage>(this LprReceiveMessage[] messages) where TMessage : LprReceiveMessage
        {
            foreach (var message in messages)
            {
                if (message is TMessage typeMessage)
                {
                    return typeMessage;
                }
            }

            return null;
        }
    }
}
