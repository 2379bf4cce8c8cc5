using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LorsaLix;

public static partial class LorsaLixConstants
{
    /// <summary>
    /// Copies the bitmap's pixels into a new WPF image, so the bitmap may be disposed afterwards.
    /// </summary>
    public static BitmapSource ImageSourceFromBitmap(Bitmap bitmap)
    {
        var data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly,
            System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        try
        {
            return BitmapSource.Create(bitmap.Width, bitmap.Height, bitmap.HorizontalResolution,
                bitmap.VerticalResolution, PixelFormats.Bgra32, null, data.Scan0, data.Stride * bitmap.Height,
                data.Stride);
        }
        finally
        {
            bitmap.UnlockBits(data);
        }
    }
}
