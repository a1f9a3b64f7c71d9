/*
 * Port and pulse for a model 5 drawer message. Both are cast to byte before use.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public class CashierData
    {
        public int port { get; set; }
        public int pulse { get; set; }
    }
}
