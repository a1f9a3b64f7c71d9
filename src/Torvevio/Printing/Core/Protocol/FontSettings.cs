using System.Drawing;

namespace Torvevio.Printing.Core.Protocol
{
    /// <summary>
    /// Font name, size in points and style for one part of the ticket.
    /// </summary>
    public class FontSettings
    {
        public string name { get; set; }
        public float size { get; set; }
        public FontStyle style { get; set; }
    }
}
