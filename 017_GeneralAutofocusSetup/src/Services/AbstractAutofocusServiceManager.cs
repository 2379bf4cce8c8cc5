/*
 * Finds the lens diopter that gives the sharpest image by sweeping the lens and scoring each
 * grabbed frame. A coarse pass over the whole range finds the sharpest position and a baseline
 * contrast. A finer pass then samples around that position, using the baseline and the coarse peak
 * to decide when to stop. The two sweeps are merged and fitted with a Lorentzian curve, and the
 * peak of the fitted curve gives the focus; a helper falls back to the best fine sample if that
 * peak lands too far away. Saved frames share one running file counter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GeneralAutofocusSetup.Utils;
using MathNet.Numerics;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using PelmeTia;

namespace GeneralAutofocusSetup.Services
{
    public abstract class AbstractAutofocusServiceManager
    {
        /// <summary>
        /// Running number put into each saved frame's file name; only RemoveOldPictures resets it.
        /// </summary>
        private long _imageIndex;

        protected AbstractAutofocusServiceManager()
        {
            InitializeFit();
        }

        /// <summary>
        /// Runs one full fit over the constant example data from AutofocusSetupConstants and
        /// discards both the result and the out lists.
        /// </summary>
        private void InitializeFit()
        {
            FindTheFit(AutofocusSetupConstants.FitInitialization.DiopterExample,
                AutofocusSetupConstants.FitInitialization.ContrastExample,
                AutofocusSetupConstants.FitInitialization.ThresholdExample, 0, out _, out _);
        }

        /// <summary>
        /// Deletes the Autofocus folder under savePath with everything in it, ignores any exception
        /// (for example a missing folder), and restarts file numbering at 0 either way.
        /// </summary>
        protected void RemoveOldPictures(string savePath)
        {
            try
            {
                var directoryInfo = new DirectoryInfo(savePath + "\\Autofocus");
                directoryInfo.Delete(true);
            }
            catch (Exception)
            {
            }

            _imageIndex = 0;
        }

        /// <summary>
        /// Splices the fine sweep into the coarse one, keeping coarse points below and above the
        /// fine range. Example: diopter1 [-2,-1,0,1,2], diopter2 from -0.5 to 0.5; the first index
        /// at or above -0.7 is 2, so [-2,-1,0] is kept. The first index at or above 0.7 is 3, so
        /// [1,2] is appended after diopter2. Both contrast lists are cut at the same indices, so
        /// each pair of lists must have matching lengths.
        /// </summary>
        protected void MergeSweeps(List<double> diopter1, List<double> diopter2, List<double> contrast1,
            List<double> contrast2, out List<double> diopterFinal, out List<double> contrastFinal)
        {
            // FindIndex gives -1 when nothing matches, and -1 skips that part of the merge.
            var idxTruncFine = diopter1.FindIndex(diopter => diopter >= diopter2[0] - 0.2);
            var idxTruncCoarse = diopter1.FindIndex(diopter => diopter >= diopter2.Last() + 0.2);

            diopterFinal = new List<double>();
            contrastFinal = new List<double>();
            if (idxTruncFine != -1)
            {
                diopterFinal = diopter1.GetRange(0, idxTruncFine + 1);
                contrastFinal = contrast1.GetRange(0, idxTruncFine + 1);
            }

            diopterFinal = diopterFinal.Concat(diopter2).ToList();
            contrastFinal = contrastFinal.Concat(contrast2).ToList();
            if (idxTruncCoarse != -1)
            {
                diopterFinal = diopterFinal
                    .Concat(diopter1.GetRange(idxTruncCoarse, diopter1.Count - idxTruncCoarse)).ToList();
                contrastFinal = contrastFinal
                    .Concat(contrast1.GetRange(idxTruncCoarse, contrast1.Count - idxTruncCoarse)).ToList();
            }
        }

        /// <summary>
        /// Returns the diopter where the fitted Lorentzian peaks, minus focusOffset, and also
        /// returns the curve sampled on 5000 evenly spaced points.
        /// </summary>
        protected float FindTheFit(List<double> diopterFinal, List<double> contrastFinal, double threshold,
            float focusOffset, out List<double> lorentz, out List<double> xRange)
        {
            // The grid runs from the first to the last element, not from the minimum to the
            // maximum, so the order of diopterFinal sets the range.
            xRange = Generate.LinearSpaced(5000, diopterFinal[0], diopterFinal.Last()).ToList();

            // The starting guess for the fit puts the centre at the sampled peak. The width is
            // 0.2, and the shift is the baseline threshold.
            var smoothingWindow = 0.2;
            var amp = contrastFinal.Max() * Math.PI * smoothingWindow;
            var cen = diopterFinal[contrastFinal.IndexOf(contrastFinal.Max())];
            var wid = smoothingWindow;
            var shift = threshold;
            var bestFit = OptimizeCurveFitExtreme(diopterFinal.ToArray(), contrastFinal.ToArray(),
                amp, cen, wid, shift);

            lorentz = xRange.Select(value => new LorentzianCurve().Lorentzian(value, bestFit.Item1, bestFit.Item2, bestFit.Item3, bestFit.Item4)).ToList();
            if (Math.Abs(lorentz.Max()) < 0.0)
            {
                throw new OverExposureException();
            }

            // Peak resolution is the grid spacing; for a span from -3 to 3 that is 6/4999, about
            // 0.0012 diopter.
            var maxIdx = lorentz.IndexOf(lorentz.Max());

            var bestFocus = (float)xRange[maxIdx] - focusOffset;
            return bestFocus;
        }

        /// <summary>
        /// Keeps the fitted focus only within 1.5 coarse steps of the coarse peak. Example:
        /// diopterAround 1.0 and stepSize1 0.4 accept 0.4 to 1.6. Any other value is replaced by
        /// the diopter of the highest fine-sweep contrast, and an empty contrast2 makes Max throw.
        /// </summary>
        protected static float SetBestFocusToClosestValueIfFitFailed(float bestFocus, double diopterAround,
            float stepSize1, List<double> diopter2, List<double> contrast2)
        {
            if (bestFocus < diopterAround - stepSize1 * 1.5 || bestFocus > diopterAround + stepSize1 * 1.5)
            {
                bestFocus = (float)diopter2[contrast2.IndexOf(contrast2.Max())];
            }

            return bestFocus;
        }

        /// <summary>
        /// Moves the lens to a point below the target, clamped to diopterStart, then to the target.
        /// Example: bestFocus 0.3, delta 1, start -2 gives -0.7 then 0.3.
        /// </summary>
        protected static void SetCameraPropertiesAfterAutofocus(Action<float> setDiopter, float bestFocus,
            float coarseSweepDelta, float diopterStart)
        {
            setDiopter(Math.Max(bestFocus - coarseSweepDelta, diopterStart));
            setDiopter(bestFocus);
        }

        /// <summary>
        /// Fine sweep in steps of stepSize2 around the coarse peak. It stops at diopterAround +
        /// 0.75·stepSize1, or earlier once contrast has reached contrast1Max and later drops below
        /// 1.1·threshold.
        /// </summary>
        protected void AutofocusSecondSweep(double diopterAround, Func<Mat> getImage, Action<float> setDiopter,
            int lensSettleTime, out List<double> diopter2, out List<double> contrast2, double threshold, double contrast1Max,
            float stepSize1, float stepSize2, string savePath)
        {
            diopter2 = new List<double>();
            contrast2 = new List<double>();

            var overExposured = false;
            // A strong peak, above five times the baseline, starts the sweep closer: 0.75 of a
            // coarse step below the peak instead of a full one.
            var stepSize = contrast1Max > 5 * threshold ? stepSize1 * 0.75 : stepSize1;
            var diopter = (float)(diopterAround - stepSize);

            // Sets the lens 1.25 fine steps below the first sample before the loop, as the first
            // sweep does.
            setDiopter.Invoke(diopter - stepSize2 * 1.25f);

            while (diopter < diopterAround + stepSize1 * 0.75)
            {
                setDiopter.Invoke(diopter);
                Thread.Sleep(lensSettleTime);

                diopter2.Add(diopter);

                var frame = getImage.Invoke();
                var image = Dst(frame);
                SaveMat(image, diopter, savePath);

                var contrast = Tenengrad(image);
                contrast2.Add(contrast);

                // The flag is tested before it is set, so the frame that first reaches
                // contrast1Max never ends the sweep itself.
                if (overExposured && contrast < 1.1 * threshold)
                {
                    break;
                }
                
                if (contrast >= contrast1Max)
                {
                    overExposured = true;
                }

                diopter += stepSize2;

                // If contrast already falls between the first two samples and the first is well
                // above baseline, both samples are dropped and the lens backs off. Example: step1
                // 0.4, step2 0.1, samples at 0.6 and 0.7 leave diopter at 0.8, so the restart
                // begins at 0.56. The check can fire again after each restart.
                if (contrast2.Count == 2)
                {
                    if (contrast2[0] > contrast2[1] && contrast2[0] > 1.2 * threshold)
                    {
                        diopter2 = new List<double>();
                        contrast2 = new List<double>();
                        diopter -= stepSize1 * 0.6f ;
                    }
                }
            }
        }

        /// <summary>
        /// Coarse sweep from diopterStart to diopterEnd inclusive in steps of stepSize1. A start
        /// above the end leaves the lists empty, and Max then throws.
        /// </summary>
        protected void AutofocusFirstSweep(float diopterEnd, float diopterStart, Func<Mat> getImage,
            Action<float> setDiopter, int lensSettleTime, out List<double> diopter1, out List<double> contrast1, float stepSize1,
            float stepSize2, out double threshold, out double diopterAround, string savePath)
        {
            contrast1 = new List<double>();
            diopter1 = new List<double>();

            var diopter = diopterStart;

            setDiopter.Invoke(diopter - stepSize2 * 1.25f);

            while (diopter <= diopterEnd)
            {
                setDiopter.Invoke(diopter);
                Thread.Sleep(lensSettleTime);
                diopter1.Add(diopter);

                var frame = getImage.Invoke();
                var image = Dst(frame);
                SaveMat(image, diopter, savePath);

                var contrast = Tenengrad(image);
                contrast1.Add(contrast);

                image.Dispose();
                diopter += stepSize1;
            }

            var maxIdx = contrast1.IndexOf(contrast1.Max());
            diopterAround = diopter1[maxIdx];

            // The baseline averages samples on one side of the peak, skipping the two next to it.
            // Example with 10 samples and the peak at index 6, diopterAround ≥ 0: indices 0–3.
            // With a negative peak at index 8: start min(10,9)=9 and count 1, so only the last
            // sample. A peak at index 0–3 on the positive branch averages the first sample alone.
            threshold = diopterAround < 0.0
                ? contrast1
                    .GetRange(Math.Min(maxIdx + 2, contrast1.Count - 1),
                        Math.Max(contrast1.Count - (maxIdx + 2), 1)).Average()
                : contrast1.GetRange(0, Math.Max(maxIdx - 2, 1)).Average();
        }

        /// <summary>
        /// Returns a grayscale frame. An 8-bit single-channel input is returned as is; otherwise
        /// the input is disposed and a new Mat is returned, so callers must use only the returned
        /// Mat afterwards.
        /// </summary>
        private static Mat Dst(Mat frame)
        {
            var dst = new Mat();
            if (frame.Type().Equals(MatType.CV_8UC1))
            {
                return frame;
            }

            Cv2.CvtColor(frame, dst, ColorConversionCodes.BGR2GRAY);
            frame.Dispose();

            return dst;
        }

        /// <summary>
        /// Sharpness as the squared standard deviation of a 3×3 Laplacian; the output Mat keeps the
        /// input's depth.
        /// </summary>
        public double Variance(Mat image)
        {
            using (var frame = new Mat())
            {
                Cv2.Laplacian(image, frame, image.Type().Depth, 3, 1, 0, BorderTypes.Reflect101);
                Cv2.MeanStdDev(frame, out _, out var stddev);
                return stddev.Val0 * stddev.Val0;
            }
        }

        /// <summary>
        /// A null savePath turns saving off, and the file counter then does not advance.
        /// </summary>
        public void SaveMat(Mat image, float diopter, string savePath)
        {
            if (savePath != null)
            {
                SaveBitmap(image, diopter, savePath);
            }
        }

        /// <summary>
        /// Shows the image in a modal window sized to the bitmap and blocks until it is closed.
        /// </summary>
        private void ShowBitmap(Mat matrix)
        {
            using (var f = new Form())
            {
                var bitmap = matrix.ToBitmap();
                f.StartPosition = FormStartPosition.CenterScreen;
                f.ClientSize = bitmap.Size;
                var pictureBox = new PictureBox();
                pictureBox.Dock = DockStyle.Fill;
                pictureBox.Image = bitmap;
                f.Controls.Add(pictureBox);
                f.ShowDialog();
            }
        }

        private void SaveBitmap(Mat matrix, float diopter, string savePath)
        {
            var bitmap = matrix.ToBitmap();

            var path = savePath + "\\Autofocus";
            Directory.CreateDirectory(path);
            // Example: index 4 at diopter 0.12345 gives "AutoFocus_4(0.123).png" in
            // savePath\Autofocus.
            bitmap.Save(path + "\\AutoFocus_" + _imageIndex + "(" + Math.Round(diopter, 3) + ").png");
            _imageIndex++;
        }

        /// <summary>
        /// Expects a two-channel complex spectrum; writes the magnitude over channel 0 and averages
        /// it where the mask is 1.
        /// </summary>
        private double CalculateMeanMagnitude(Mat image)
        {
            var splitImages = Cv2.Split(image);
            Cv2.Magnitude(splitImages[0], splitImages[1], splitImages[0]);
            return splitImages[0].Mean(CreateMask(image))[0];
        }

        /// <summary>
        /// Sharpness as the mean per-pixel gradient magnitude from 5×5 Sobel x and y derivatives;
        /// sharper frames give larger values. Only channel 0 of the mean is returned.
        /// </summary>
        public double Tenengrad(Mat frame)
        {
            var gx = new Mat();
            Cv2.Sobel(frame, gx, MatType.CV_32F, 1, 0, 5, 1, 0, BorderTypes.Reflect101);
            var gy = new Mat();
            Cv2.Sobel(frame, gy, MatType.CV_32F, 0, 1, 5, 1, 0, BorderTypes.Reflect101);
            using (var mag = new Mat())
            {
                Cv2.Magnitude(gx, gy, mag);
                var metric = mag.Mean();
                gx.Dispose();
                gy.Dispose();
                mag.Dispose();
                return metric[0];
            }
        }

        /// <summary>
        /// Sharpness from the spectrum: a zero-padded complex DFT, quadrant swap, then the mean
        /// magnitude outside a central box of low frequencies.
        /// </summary>
        public double Fourier(Mat image)
        {
            using (var image2 = new Mat())
            {
                image.ConvertTo(image2, MatType.CV_64F);
                using (var dst = new Mat())
                {
                    DftWithSizeOptimalization(image2, dst);
                    var magnitude = FftShift(dst);
                    return CalculateMeanMagnitude(magnitude);
                }
            }
        }

        /// <summary>
        /// Pads the right and bottom edges with zeros up to OpenCV's optimal DFT size; the padding
        /// adds no content to the spectrum.
        /// </summary>
        private static void DftWithSizeOptimalization(Mat image2, Mat dst)
        {
            var padded = new Mat();
            var optimalRows = Cv2.GetOptimalDFTSize(image2.Rows);
            var optimalCols = Cv2.GetOptimalDFTSize(image2.Cols);
            Cv2.CopyMakeBorder(image2, padded, 0, optimalRows - image2.Rows, 0, optimalCols - image2.Cols,
                BorderTypes.Constant, new Scalar(0));
            Cv2.Dft(padded, dst, DftFlags.ComplexOutput, 0);
        }

        /// <summary>
        /// The mask is 1 everywhere except a centred square of side 2·(Width/15). Example: width
        /// 640 gives radius 42 and an 84×84 zero box. Widths under 15 give radius 0 and no box.
        /// </summary>
        private Mat CreateMask(Mat image)
        {
            var boxRadius = image.Width / 15;
            var dftCenterX = image.Width / 2 - boxRadius;
            var dftCenterY = image.Height / 2 - boxRadius;
            var mask = new Mat(image.Height, image.Width, MatType.CV_8U, new Scalar(1));
            if (boxRadius == 0)
            {
                return mask;
            }

            mask.SubMat(new Rect(dftCenterX, dftCenterY, boxRadius * 2,
                    boxRadius * 2))
                .SetTo(new Scalar(0));

            return mask;
        }

        /// <summary>
        /// Swaps diagonal quadrants in place through ROI views to centre the zero frequency, then
        /// returns the same Mat. With an odd size the last row or column is not moved.
        /// </summary>
        private Mat FftShift(Mat mat)
        {
            var cx = mat.Cols / 2;
            var cy = mat.Rows / 2;
            var q0 = new Mat(mat, new Rect(new Point(0, 0), new Size(cx, cy)));
            var q1 = new Mat(mat, new Rect(new Point(cx, 0), new Size(cx, cy)));
            var q2 = new Mat(mat, new Rect(new Point(0, cy), new Size(cx, cy)));
            var q3 = new Mat(mat, new Rect(new Point(cx, cy), new Size(cx, cy)));
            var tmp = new Mat();
            q0.CopyTo(tmp);
            q3.CopyTo(q0);
            tmp.CopyTo(q3);
            q1.CopyTo(tmp);
            q2.CopyTo(q1);
            tmp.CopyTo(q2);
            return mat;
        }

        /// <summary>
        /// Fits the LorentzianCurve without weights and returns the four best-fit parameters in the
        /// same order as the initial guess.
        /// </summary>
        public (double, double, double, double) OptimizeCurveFitExtreme(double[] xValues, double[] yValues, double amp1,
            double cen1, double sigma1, double shift1)
        {
            var fitter = new Extreme.Mathematics.Curves.NonlinearCurveFitter
            {
                Curve = new LorentzianCurve(),
                XValues = Extreme.Mathematics.Vector.Create(xValues),
                YValues = Extreme.Mathematics.Vector.Create(yValues),
                InitialGuess = Extreme.Mathematics.Vector.Create(new[] { amp1, cen1, sigma1, shift1 }),
                WeightVector = null
            };
            fitter.Fit();


            return (fitter.BestFitParameters[0], fitter.BestFitParameters[1], fitter.BestFitParameters[2],
                fitter.BestFitParameters[3]);
        }
    }
}
