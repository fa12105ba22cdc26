/*
 * Wraps a bitmap loaded from a file, keeping the file name and a BitMask computed from the image
 * at construction.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace Core
{
    internal partial class ImageFile
    {
        private Bitmap mBitmap;
        private BitMask mImageCentreBits;
        private string mFileName;

        public ImageFile(string FileName)
        {
            // Image.FromFile keeps the file open while the image lives, and the cast fails for
            // images that are not bitmaps.
            this.mBitmap = (Bitmap)Image.FromFile(FileName);
            this.TheFileName = FileName;
            this.ImageCentreBits = GetCentreBitsFromBitmap(mBitmap);
        }

        public BitMask ImageCentreBits { get { return (mImageCentreBits); }
                                         set { mImageCentreBits = value; } }

        public string TheFileName { get { return (mFileName); } set { mFileName = value; } }

	};
}
