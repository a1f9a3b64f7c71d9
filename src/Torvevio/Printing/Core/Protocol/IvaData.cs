/*
 * Three amounts, impo, Base and iva, attached to tickets and to cashier closes.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public class IvaData
    {
        public double impo { get; set; }
        public double Base { get; set; }
        public double iva { get; set; }
    }
}
