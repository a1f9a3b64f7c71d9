/*
 * A named quantity attached to a product, used for both its companion and aggregate lists.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public class Companion
    {
        public string name { get; set; }
        public int qty { get; set; }
    }
}
