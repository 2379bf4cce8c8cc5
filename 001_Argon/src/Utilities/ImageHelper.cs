/*
 * Encodes an image into a byte array in the given format through an in-memory stream.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Argon.Utilities
{
  public static class ImageHelper
  {
    public static byte[] ImageToByteArray(Image img, ImageFormat format)
    {
      byte[] byteArray = new byte[0];
      using (MemoryStream stream = new MemoryStream())
      {
        img.Save(stream, format);
        stream.Close();

        // ToArray still works on a closed MemoryStream.
        byteArray = stream.ToArray();
      }
      return byteArray;
    }
  }
}
