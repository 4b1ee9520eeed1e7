/*
 * Shrinks an image to fit within 800 by 800 pixels while keeping its aspect ratio. The longer side
 * becomes 800 and the shorter side is scaled to match, with the fraction truncated.
 */
using System.Drawing;

namespace BredPackage.Extensions
{
    public static class ImageExtensions
    {
        const int MaxDimension = 800;

        public static Image ResizeToStandard(this Image original)
        {
            if (original.Width <= MaxDimension && original.Height <= MaxDimension)
            {
                // Images that already fit are returned as the same instance, not a copy.
                return original;
            }

            if (original.Width > original.Height)
            {
                // Landscape case, e.g. 1600x1200 becomes 800x600. A square image over the limit
                // takes the else branch, e.g. 1000x2000 becomes 400x800.
                return new Bitmap(original,
                    new Size(MaxDimension,
                    (int)((double)original.Height / original.Width * MaxDimension)));
            }
            else
            {
                return new Bitmap(original,
                    new Size((int)((double)original.Width / original.Height * MaxDimension),
                    MaxDimension));
            }
        }
    }
}
