// Stand-in for NcnnDotNet.Mat, PixelType and Net (NcnnDotNet package, native ncnn; not served).
// FromPixels really copies an interleaved 8-bit image into a planar float image, converting the
// channel order that the pixel type names.
using System;
using System.Runtime.InteropServices;

namespace NcnnDotNet
{
    public enum PixelType
    {
        Rgb,
        Bgr,
        Bgr2Rgb
    }

    /// <summary>
    /// A network; the face detector of the stand-in loads none.
    /// </summary>
    public class Net
    {
    }

    public sealed class Mat : IDisposable
    {
        private Mat(int w, int h, int c, float[] data)
        {
            W = w;
            H = h;
            C = c;
            Data = data;
        }

        public int W { get; }
        public int H { get; }
        public int C { get; }

        /// <summary>Planar channels, each H rows of W values.</summary>
        public float[] Data { get; private set; }

        public static Mat FromPixels(IntPtr pixels, PixelType type, int w, int h)
        {
            var bytes = new byte[w * h * 3];
            Marshal.Copy(pixels, bytes, 0, bytes.Length);
            var data = new float[bytes.Length];
            int plane = w * h;
            for (int i = 0; i < plane; i++)
            {
                for (int c = 0; c < 3; c++)
                {
                    int source = type == PixelType.Bgr2Rgb ? 2 - c : c;
                    data[c * plane + i] = bytes[i * 3 + source];
                }
            }

            return new Mat(w, h, 3, data);
        }

        public void Dispose()
        {
            Data = null;
        }
    }
}
