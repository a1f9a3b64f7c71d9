/*
 * One ticket line with a quantity, details, a line price and a unit price, and two Companion lists
 * named companion and aggregate.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public class Products
    {
        public string name { get; set; }
        public int qty { get; set; }
        public string details { get; set; }
        public double price { get; set; }
        public double unitary_price { get; set; }
        public Companion[] companion { get; set; }
        public Companion[] aggregate { get; set; }

    }
}
