/*
 * A ticket's discount: a type string, a value and a total amount.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public class Discount
    {
        public string type { get; set; }
        public double value { get; set; }
        public double total { get; set; }
    }
}
