/*
 * Lazily creates a 1x1 bitmap whose only pixel is transparent, then hands back that same cached
 * instance on each later read.
 */
using System.Drawing;

namespace Presentation.Infra.Images
{
    public class TransparentBitmap
    {
        public static Bitmap Bitmap
        {
            get
            {
                if (bitmap != null)
                {
                    return bitmap;
                }
                bitmap = new Bitmap(1, 1);
                bitmap.SetPixel(0, 0, Color.Transparent);
                return bitmap;
            }
        }
        static Bitmap bitmap;
    }
}
