/*
 * Layout options passed whole to every print method: three show flags, and fonts for the header,
 * details and total sections.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public class PrintSettings
    {
        public bool show_header { get; set; }
        public bool show_price_per_unit { get; set; }
        public bool show_total_price { get; set; }
        public FontSettings header_font { get; set; }
        public FontSettings details_font { get; set; }
        public FontSettings total_font { get; set; }
    }
}
