/*
 * Per-pixel blue, green and red factor arrays that ToMat turns into single-channel double OpenCV
 * matrices of the stated size.
 */
using OpenCvSharp;

namespace GenICamGardasoftSetup.Mvvm.ViewExecutors
{
    public class ColorCorrection
    {
        public int  Width { get; set; }
        public int Height { get; set; }
        public double[] BlueFactor { get; set; }
        public double[] GreenFactor { get; set; }

        public double[] RedFactor { get; set; }

        /// <summary>
        /// Width and Height are not set here and must be assigned before ToMat is called.
        /// </summary>
        public ColorCorrection(double[] blueFactor, double[] greenFactor, double[] redFactor)
        {
            BlueFactor = blueFactor;
            GreenFactor = greenFactor;
            RedFactor = redFactor;

        }

        public ColorCorrectionMat ToMat()
        {
            // Each array must hold Height times Width doubles in row order; for 640 by 480 that is
            // 307200 values.
            var redFactorMat = Mat.FromPixelData(Height, Width, MatType.CV_64FC1, RedFactor);
            var greenFactorMat = Mat.FromPixelData(Height, Width, MatType.CV_64FC1, GreenFactor);
            var blueFactorMat = Mat.FromPixelData(Height, Width, MatType.CV_64FC1, BlueFactor);

            return new ColorCorrectionMat(Width, Height, blueFactorMat, greenFactorMat, redFactorMat);
        }
       

    }
}
