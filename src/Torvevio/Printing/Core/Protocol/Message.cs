/*
 * One print request. model chooses the path: 5 opens a drawer using cashierData, 6 prints
 * cashierCloseData, and 1 to 4 print data. Printed models repeat printer_qty times.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public class Message
    {
        public int model { get; set; }
        public string printer { get; set; }
        public int printer_qty { get; set; }
        public PrinterWidth printer_width { get; set; }
        public CURRENCIES currency { get; set; }
        public Data data { get; set; }
        public CashierData cashierData { get; set; }
        public PrintSettings printSettings { get; set; }
        public CashierCloseData cashierCloseData { get; set; }
    }
}
