/*
 * Computes the BitMask of an image's centre row: one flag per pixel, set for dark pixels.
 */
using System.Drawing;

namespace Core
{
    internal partial class ImageFile
    {
        /// <summary>A pixel is dark when its brightness is below one half.</summary>
        internal static BitMask GetCentreBitsFromBitmap(Bitmap Image)
        {
            bool[] Bits = new bool[Image.Width];
            int Row = Image.Height / 2;
            for (int x = 0; x < Image.Width; x++)
            {
                Bits[x] = Image.GetPixel(x, Row).GetBrightness() < 0.5f;
            }
            BitMask Mask = new BitMask();
            Mask.Bits = Bits;
            return Mask;
        }
    }
}
