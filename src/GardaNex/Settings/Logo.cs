/*
 * Stored logo settings: the image as encoded bytes, plus the alignment and the size that GetLogo
 * resizes to.
 */
using System.Drawing;

namespace GardaNex.Settings
{
    public class Logo
    {
        public byte[] Image { get; set; }
        public StringAlignment Alignment { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

    }
}
