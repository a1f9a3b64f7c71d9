/*
 * Enumerations of currency codes and paper widths for the printing protocol.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public enum CURRENCIES
    {
        EUR,
        USD,
        GBP,
        JPY, 
        MXN,
        BLR
    }
    public enum PrinterWidth
    {
        /// <summary>
        /// Zero, so an unset PrinterWidth field defaults to mm80.
        /// </summary>
        mm80 = 0,
        mm58 = 1
    }
}
