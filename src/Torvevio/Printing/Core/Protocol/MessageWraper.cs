/*
 * A batch of messages passed to ProsessMessages, which handles them in array order.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public class MessageWraper
    {
        public Message[] message { get; set; }
    }
}
