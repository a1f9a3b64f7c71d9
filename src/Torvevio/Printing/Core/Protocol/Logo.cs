/*
 * A logo ready to draw: a decoded Image with float sizes, which GetLogo builds from the stored
 * settings for each page.
 */
using System.Drawing;

namespace Torvevio.Printing.Core.Protocol
{
    public class Logo
    {
        public Image Image { get; set; }
        public StringAlignment Alignment { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }
    }
}
