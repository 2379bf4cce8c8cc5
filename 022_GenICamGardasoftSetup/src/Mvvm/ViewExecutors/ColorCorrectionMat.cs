/*
 * Carries the three per-channel factor matrices built by ColorCorrection.ToMat, together with
 * their width and height.
 */
using OpenCvSharp;

namespace GenICamGardasoftSetup.Mvvm.ViewExecutors
{
    public class ColorCorrectionMat
    {
        /// <summary>
        /// Parameters come in blue, green, red order, which matches the ToMat call.
        /// </summary>
        public ColorCorrectionMat(int width, int height, Mat blueFactorMat, Mat greenFactorMat, Mat redFactorMat)
        {
            Width = width;
            Height = height;
            RedFactorMat = redFactorMat;
            GreenFactorMat = greenFactorMat;
            BlueFactorMat = blueFactorMat;

        }

        public int Width { get; set; }
        public int Height { get; set; }
        public Mat RedFactorMat { get; set; }

        public Mat GreenFactorMat { get; set; }

        public Mat BlueFactorMat { get; set; }
    }
  
}
