/*
 * Resizes images and converts them to and from byte arrays. GetBytes and GetImage go in opposite
 * directions, and each method returns null when its input is null.
 */
using System.Drawing;
using System.IO;

namespace GardaNex
{
    public static class ImageExtentions
    {
        public static Image Resize(this Image image, int width, int height)
        {
            if (image == null) return null;
            // The Bitmap constructor draws the source into a new image of exactly width by height,
            // so the aspect ratio is not kept: a 300x100 image resized to 100x100 is squashed.
            return new Bitmap(image, new Size(width, height));
        }

        public static byte[] GetBytes(this Image image)
        {
            if (image == null) return null;

            using (MemoryStream ms = new MemoryStream())
            {
                // Saving with RawFormat keeps the encoding the image was loaded with.
                image.Save(ms, image.RawFormat);
                return ms.ToArray();
            }
        }

        public static Image GetImage(this byte[] bytes)
        {
            if (bytes == null) return null;

            // GDI+ needs the stream alive for the image's lifetime, so it is left open.
            return Image.FromStream(new MemoryStream(bytes));
        }
    }
}
