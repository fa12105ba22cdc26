// CImageList: the shared images the controls show. The original art is not shipped, so every
// index gives a blank placeholder bitmap.
using System.Drawing;

namespace TaskPanelLibrary
{
    public static class CImageList
    {
        /// <summary>A blank (transparent) 32x32 placeholder for the image at Index.</summary>
        public static Image Image(int Index)
        {
            return new Bitmap(32, 32);
        }
    }
}
