/*
 * Finds the lens setting that gives the sharpest image. It sweeps a focus-tunable lens, scores
 * each captured frame with a Sobel-gradient contrast measure, and fits a peak curve to contrast
 * against lens value. FastAutoFocus programs the controller's channel 1 stair signal generator to
 * step the lens while the camera runs in triggered acquisition: a continuous coarse sweep is
 * refined with a three-point parabola, then a stepped fine sweep is fitted with a
 * Lorentzian-shaped model. Autofocus instead drives the lens through a setDiopter callback,
 * sleeping between steps, merges a coarse and a fine sweep, and fits them with a multi-start
 * Levenberg–Marquardt search that can fall back to the measured peak. Both paths return
 * AutofocusResults with the fitted curve, the measured points and the chosen focus value;
 * _imageIndex, which numbers saved frames, is the only state kept between calls.
 */
using ICC4cPwmSdk.Device;
using ICC4cPwmSdk.Device.Registers;
using ICC4cPwmSdk.Dtos;
using GenICamModuleSdk.Device;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System.IO;
using static PelmeTia.AutofocusConstants;

namespace PelmeTia
{
    /// <summary>
    /// Instances keep only the saved-image counter; the camera, the controller and the lens
    /// callbacks arrive as arguments on each call.
    /// </summary>
    public class AutofocusService : IAutofocusService
    {
        // Track image index for saved images
        private long _imageIndex = 0;
        /// <summary>
        /// The order matters: GetCameraTimeFrame must switch the camera to triggered capture and
        /// measure the frame period before either sweep. The coarse sweep's returned start and end
        /// then bound the fine sweep. The lens is left at the fine sweep's fitted value, and the
        /// camera is put back to live view.
        /// </summary>
        public AutofocusResults FastAutoFocus(float diopterStart, float diopterEnd, Action<float> setDiopter, Func<Mat> getImage,
            int lensSettleTime, float coarseSweepDelta, float fineSweepDelta, IIcc4CPwmDeviceController controller, IGenICamDeviceController camera,
            int focusPointX, int focusPointY, int width, int height, float frameConstContinous, float fineSweepConstant, float coarseSweepTriggerTimeShift,
            float coarseSweepShiftSteps, float exposureTimeAF, int frameCount, float timeRamp, string? savePath = null, bool isCurrent = false)
        {
            // Starts with a value so the catch block can still restore live view if reading the
            // camera's exposure throws; on success it holds the user's exposure, which is restored
            // after the sweeps.
            double? exposureTime = 5000;
            try
            {
                // Reset image index at the beginning of autofocus
                if (savePath != null)
                {
                    _imageIndex = 0;
                }
                
                exposureTime = camera.GetExposureTime();

                // The frame period in seconds returned here times the stair generator in both
                // sweeps, so a slower camera stretches each stair.
                double timeFrameAf = GetCameraTimeFrame(camera, exposureTimeAF, width, height, focusPointX, focusPointY);
                // The coarse sweep starts the channel 1 generator and switches the stage to
                // focal-power control. Its first two results are the optimum plus or minus
                // fineSweepConstant coarse steps, which become the fine sweep's range.
                var (coarseSweepOptimumStart, coarseSweepOptimumEnd, valuesDotsFs, contrastDotsFs, valueCont, contrastCont) = AutofocusFirstSweepContinuous(camera,
                    controller, coarseSweepDelta, diopterStart, diopterEnd, timeFrameAf, isCurrent, lensSettleTime, frameConstContinous,
                    coarseSweepTriggerTimeShift, coarseSweepShiftSteps, fineSweepConstant, frameCount, timeRamp);
                // The fine sweep ends by switching the stage to direct control and writing the
                // best value as a static current or focal power, depending on isCurrent.
                var (bestFocus, valueCont2, contrastCont2, xValuesRange, fittedLorentzCurveRange) = AutofocusSecondSweepStatic(camera, controller, fineSweepDelta, coarseSweepOptimumStart,
                    coarseSweepOptimumEnd, timeFrameAf, isCurrent, lensSettleTime, exposureTimeAF, coarseSweepTriggerTimeShift, coarseSweepDelta,
                    fineSweepConstant);

                SetCameraToLiveStream(camera, (float)exposureTime);
                // Loads the channel 1 generator with the coarse-sweep stair settings again after
                // the sweep; it only writes parameters and does not start the generator.
                SetAutofocusFirstSweepPreset(controller, coarseSweepDelta, diopterStart, diopterEnd, timeFrameAf, lensSettleTime, frameConstContinous, coarseSweepTriggerTimeShift);
                // Result order: the fitted fine-sweep curve, the coarse parabola dots, the
                // fine-sweep points, the best focus, and the filtered coarse-sweep points.
                return new AutofocusResults(
                    new DiopterContrastPoints(fittedLorentzCurveRange.ToList(), xValuesRange.ToList()),
                    new DiopterContrastPoints(contrastDotsFs.ToList(), valuesDotsFs.ToList()),
					new DiopterContrastPoints(contrastCont2, valueCont2),
                    (float)bestFocus,
                    new DiopterContrastPoints(contrastCont, valueCont)
                );

            } catch (Exception e)
            {
                // On any failure the camera goes back to live view, the new-buffer event is
                // registered again, and the channel 1 generator is stopped before the exception
                // propagates, so the hardware is not left mid-sweep.
                SetCameraToLiveStream(camera, (float)exposureTime);
                camera.RegisterNewBufferEvent();
				controller.SetInputSignalSignalGeneratorRunning(EChannel.Channel1, false);
				throw e;
            }
        }

        /// <summary>
        /// Stops acquisition, applies the autofocus exposure and the crop around the focus point,
        /// and sets the trigger parameters, then resumes continuous acquisition. Returns the
        /// reciprocal of the frame rate the camera reports.
        /// </summary>
        public double GetCameraTimeFrame(IGenICamDeviceController camera, float exposureTimeAF,
            int width, int height, int focusPointX, int focusPointY)
        {
            camera.OneShot();
            camera.SetExposureTime((double)exposureTimeAF);
            camera.SetPixelSizeAndOffset(width, height, focusPointX, focusPointY);
            camera.SetFrameRate(10000);
            camera.SetCameraParameter("LineInverter", 0);
            camera.SetCameraParameter("LineMode", 0);
            camera.SetCameraParameter("TriggerMode", 1);
            camera.SetCameraParameter("TriggerSelector", 1);
            camera.SetCameraParameter("TriggerActivation", 1);
            camera.SetCameraParameter("TriggerSource", 3);
            // The camera reports the rate it actually reaches with the new exposure and crop, not
            // the 10000 requested; for example, a reported 400 gives a period of 0.0025 s.
            var timeFrameAf = camera.GetCameraParameter("CurrentAcquisitionFrameRate");
            timeFrameAf = 1.0 / timeFrameAf;
            camera.ContinuousShot();
            return timeFrameAf;
        }

        /// <summary>
        /// Reverses what GetCameraTimeFrame changed: trigger off, full sensor area, and the given
        /// exposure, between a stop and a restart of acquisition.
        /// </summary>
        private static void SetCameraToLiveStream(IGenICamDeviceController camera, float exposure)
        {
            camera.OneShot();
            camera.SetCameraParameter("TriggerMode", 0);
            camera.SetCameraParameter("TriggerSource", 0);
            camera.ResetPixelSizeAndOffset();
            camera.SetExposureTime((double)exposure);
            camera.ContinuousShot();
        }

        /// <summary>
        /// Returns the stair count and the full stair cycle time in seconds. For example, start 0,
        /// end 2, step 0.5, frameConstantContinous 3 and a 0.002 s frame give 4 stairs, a stair
        /// time of 0.006 s, a cycle of 0.024 s and a generator frequency of about 41.67 Hz.
        /// </summary>
        public (int, float) SetAutofocusFirstSweepPreset(IIcc4CPwmDeviceController controller, double coarseSweepStep, double coarseSweepStart,
           double coarseSweepEnd, double timeFrameAf, float lensSettleTime, float frameConstantContinous, float coarseSweepTriggerTimeShift)
        {
            float frameDuration = frameConstantContinous * (float)timeFrameAf;

            // The stair count in the loop below is rounded to three decimals before the int cast.
            // Without it, float error would drop a stair: 0.3 / 0.1 evaluates to
            // 2.9999999999999996, which truncates to 2 but rounds to 3.
            List<double> thresholdValues = new List<double>();
            // The thresholds are the midpoints of each stair step. For example, start 0, end 2 and
            // step 0.5 give 0.25, 0.75, 1.25 and 1.75. That makes 4 steps, with a signal from 0 to
            // 2, an amplitude of 1 and an offset of 1. Each midpoint is computed from its index, so
            // no rounding accumulates and the last stair is kept.
            for (int i = 0; i < (int)Math.Round((coarseSweepEnd - coarseSweepStart) / coarseSweepStep, 3); i++)
            {
                thresholdValues.Add((float)Math.Round(coarseSweepStart + (i + 0.5) * coarseSweepStep, 4));
            }

            // When end does not exceed start by at least one step, the list stays empty and First
            // throws InvalidOperationException, so no generator register is written.
            double signalStart = thresholdValues.First() - (coarseSweepStep / 2);
            double signalEnd = thresholdValues.Last() + (coarseSweepStep / 2);

            int noSteps = thresholdValues.Count;
            // One generator period covers every stair once, each lasting frameDuration seconds.
            float focalTime = noSteps * frameDuration;

            float amplitude = (float)(signalEnd - signalStart) / 2;

            controller.SetInputSignalSignalGeneratorShape(EChannel.Channel1, EInputSignalSignalGeneratorShape.EStairUpDownTrigger);
            // The period is the whole stair cycle, so the frequency is its reciprocal.
            controller.SetInputSignalSignalGeneratorFrequency(EChannel.Channel1, 1.0f / (float)focalTime);
            controller.SetInputSignalSignalGeneratorAmplitude(EChannel.Channel1, amplitude);
            controller.SetInputSignalSignalGeneratorOffset(EChannel.Channel1, amplitude + (float)signalStart);
            controller.SetInputSignalSignalGeneratorStairNumber(EChannel.Channel1, noSteps);
            controller.SetInputSignalSignalGeneratorTriggerTimeShift(EChannel.Channel1, coarseSweepTriggerTimeShift);

            // The settle time is used only if it is positive and below 24 % of the stair period in
            // ms. Otherwise it is set to that 24 %. 24847 is channel 1's register (channel 0's 24591 + 256).
            if (lensSettleTime > 0 && lensSettleTime < (0.24 * focalTime * 1000))
            {
                // Both branches write milliseconds, derived from focalTime in seconds times 1000.
                // With the 0.024 s cycle above, the cap is 5.76 ms.
                controller.SetValue(24847, lensSettleTime);
            } else
            {
                controller.SetValue(24847, 0.24 * focalTime * 1000);
            }
            
            return (noSteps, focalTime);
        }

        /// <summary>
        /// Predicts the lens value at each camera trigger during one continuous ramp. It samples a
        /// simulated ramp at signalFlowFrequency per second over 1.05 times rampTime, marks the
        /// sample index of each trigger, and returns the ramp value at every marked index in time
        /// order. lensSettleTime and coarseSweepTriggerTimeShift are in milliseconds.
        /// </summary>
        public static List<double> GetTriggerStamps(double coarseSweepStart, double coarseSweepEnd, float lensSettleTime,
            float coarseSweepTriggerTimeShift, double signalFlowFrequency, double rampTime, int noImages)
        {
            // For example, rampTime 0.1 s at 20000 per second gives about 2100 samples, spread
            // evenly from 0 to 0.105 s.
            int lengthT = (int) (rampTime * 1.05 * signalFlowFrequency);
            double[] t = Enumerable.Range(0, lengthT)
                .Select(i => i * (rampTime * 1.05 / (lengthT - 1)))
                .ToArray();

            List <double> valueReal = new List<double>();
			int[] triggerStamps = new int[lengthT];
			for (int i = 0; i < noImages; i++)
			{
				// The shift term converts milliseconds to samples; each image then adds
				// rampTime/noImages seconds. With a 2 ms shift, 10 images and the numbers above,
				// the indices are 40, 240, 440 and so on up to 1840.
				int index = (int)((coarseSweepTriggerTimeShift * signalFlowFrequency) / 1000) + (int)(i * rampTime / noImages * signalFlowFrequency);
				// Indices beyond the simulated window are dropped. Two images that map to the same
				// index set one stamp, so the result can hold fewer than noImages values.
				if (index < lengthT)
				{
					triggerStamps[index] = 1;
				}
			}

			foreach (double ti in t)
            {
                // The ramp holds coarseSweepStart for the first settle period and coarseSweepEnd
                // after rampTime minus the settle period, and rises linearly in between.
                if (ti < lensSettleTime / 1000.0f)
                {
                    valueReal.Add(coarseSweepStart);
                }
                else if (ti > rampTime - lensSettleTime / 1000.0f)
                {
                    valueReal.Add(coarseSweepEnd);
                }
                else
                {
                    // The slope is chosen so the line reaches coarseSweepEnd exactly when the
                    // final hold begins.
                    double value = (coarseSweepEnd - coarseSweepStart) / (rampTime - 2 * lensSettleTime / 1000.0f)
                        * (ti - lensSettleTime / 1000.0f) + coarseSweepStart;
                    valueReal.Add(value);
                }
            }

			// The output is ordered by time, one value per set stamp, and is later paired index by
			// index with the captured frames.
			List<double> valueCont = new List<double>();
			for (int i = 0; i < t.Length; i++)
			{
				if (triggerStamps[i] == 1)
				{
					valueCont.Add(valueReal[i]);
				}
			}
			return valueCont;
		}


        /// <summary>
        /// Returns the fine-sweep window around the coarse optimum, the parabola dots for plotting,
        /// and the filtered value/contrast pairs. Frames are captured while the generator ramps,
        /// and each is matched to the lens value GetTriggerStamps predicts for it.
        /// </summary>
        public (double, double, double[], double[], List<double>, List<double>) AutofocusFirstSweepContinuous(
            IGenICamDeviceController camera, IIcc4CPwmDeviceController controller, double coarseSweepStep,
            double coarseSweepStart, double coarseSweepEnd, double timeFrameAf, bool isCurrent, float lensSettleTime, float frameConstantContinous,
            float coarseSweepTriggerTimeShift, float coarseSweepShiftSteps, float fineSweepConstant, int frameCount, float timeRamp)
        {
            List<double> contrastCont = new List<double>();
            List<Mat> imagesCont = new List<Mat>();

			// 20000 is passed as signalFlowFrequency, so the simulated ramp resolution is 1/20000
			// s.
			List<double> valueCont = GetTriggerStamps(coarseSweepStart, coarseSweepEnd, lensSettleTime, coarseSweepTriggerTimeShift,
                20000, timeRamp, frameCount);

            controller.SetInputSignalSignalGeneratorRunning(EChannel.Channel1, true);
            controller.SetInputSignalStageSystem(EChannel.Channel1, EInputSignalStageSystem.EFocalPowerControl);

			// Capture stops at the first null frame, so fewer than frameCount images can come
			// back. A mismatch with the predicted values is logged, and both lists are cut to the
			// shorter length.
			while (imagesCont.Count != frameCount)
            {
                // A null frame ends capture early, and the loop keeps whatever arrived before it.
                Mat frame = camera.GetMatImage();
                if (frame != null)
                {
                    imagesCont.Add(frame);
                }
                else
                {
                    Console.WriteLine("no image");
                    break;
                }
            }

            foreach (Mat fr in imagesCont)
            {
                // Dst returns the same Mat for 8-bit grayscale frames and disposes colour frames
                // after converting them, so each captured frame ends up disposed either way.
                Mat frame = Dst(fr);
                double contrast = Tenengrad(frame);
                contrastCont.Add(contrast);
                frame.Dispose();
            }

			// Every predicted value is moved down by coarseSweepShiftSteps; with 0.1, a predicted
			// 1.25 becomes 1.15.
			valueCont = valueCont.Select(j => j - coarseSweepShiftSteps).ToList();
			if (valueCont.Count != contrastCont.Count)
			{
				Console.WriteLine($"Do not correspond: {coarseSweepStep}[mA or FP] with len value-contrast: {valueCont.Count}-{contrastCont.Count}");
				int pairedCount = Math.Min(valueCont.Count, contrastCont.Count);
				valueCont = valueCont.Take(pairedCount).ToList();
				contrastCont = contrastCont.Take(pairedCount).ToList();
			}

            // Any lens value predicted more than once is dropped entirely, all of its copies
            // included, and values outside the requested start/end are removed. Each remaining
            // group holds one item, and groups keep first-appearance order, so the kept indices
            // stay ascending.
            var validIndices = valueCont
                .Select((value, index) => new { value, index })
                .GroupBy(item => item.value)
                .Where(group => group.Count() == 1)
                .SelectMany(group => group)
                .Where(item => item.value >= coarseSweepStart && item.value <= coarseSweepEnd)
                .Select(item => item.index)
                .ToList();

            valueCont = validIndices.Select(index => valueCont[index]).ToList();
            contrastCont = validIndices.Select(index => contrastCont[index]).ToList();

            // Max throws if nothing survived the filtering. IndexOf picks the first sample when
            // two share the highest contrast.
            int maxIndex = contrastCont.IndexOf(contrastCont.Max());


            double[] valuesDots;
            double[] contrastDots;
            double valueOptimum;


            // A maximum at either end has no neighbour on one side, so the sample itself is used
            // and no parabola is fitted.
            if (maxIndex == 0 || maxIndex == valueCont.Count - 1)
            {
                valuesDots = new double[] { valueCont[maxIndex] };
                contrastDots = new double[] { contrastCont[maxIndex] };
                valueOptimum = valueCont[maxIndex];
            }
            else
            {
                try
                {
                    double[] valuesCentral = new double[] { valueCont[maxIndex - 1], valueCont[maxIndex], valueCont[maxIndex + 1] };
                    double[] contrastCentral = new double[] { contrastCont[maxIndex - 1], contrastCont[maxIndex], contrastCont[maxIndex + 1] };
                    // Solves for the exact quadratic through the three points; null comes back
                    // when the elimination meets a near-zero pivot.
                    double[] coefficients = FitParabola(valuesCentral, contrastCentral);

                    if (coefficients == null)
                    {
                        Console.WriteLine("Error: Unable to fit parabola.");
                        throw new Exception("unable to fit parabola");
                    }

                    double a = coefficients[0], b = coefficients[1], c = coefficients[2];
                    // Generate fitted curve
                    double halfCoarseSweepStep = valuesCentral[1]; 
                    valuesDots = Enumerable.Range(0, 100)
                        .Select(i => halfCoarseSweepStep - coarseSweepStep + (2 * coarseSweepStep) * i / 99.0)
                        .ToArray();

                    contrastDots = valuesDots.Select(x => a * Math.Pow(x, 2) + b * x + c).ToArray();

                    // The vertex of a·x²+b·x+c. For y = −x²+2x+4 (a −1, b 2), it lies at x = 1.
                    valueOptimum = -b / (2 * a);
                } catch
                {
					// Any exception, including the null-fit exception thrown above, falls back to
					// the highest measured sample.
					Console.WriteLine("Parabola fitting wasn't successful, maximum contrast used as value center");
					valuesDots = new double[] { valueCont[maxIndex] };
					contrastDots = new double[] { contrastCont[maxIndex] };
					valueOptimum = valueCont[maxIndex];
				}
            }

            // Calculate optimal focus range
            double coarseSweepOptimumStart = valueOptimum - (fineSweepConstant * coarseSweepStep);
            // For example, an optimum of 1.0, fineSweepConstant 1.5 and a coarse step of 0.5 give
            // a fine window from 0.25 to 1.75.
            double coarseSweepOptimumEnd = valueOptimum + (fineSweepConstant * coarseSweepStep);

            return (
                coarseSweepOptimumStart,
                coarseSweepOptimumEnd,
                valuesDots,
                contrastDots,
                valueCont,
                contrastCont
            );
        }

        /// <summary>
        /// Runs one stepped stair sweep across the fine window and captures one frame per stair. It
        /// fits contrast against lens value with the model amp/(1+((x−cen)/w)²)+shift, and parks
        /// the lens at the fitted centre or, if the fit throws, at the best sample.
        /// </summary>
        public (double, List<double>, List<double>, double[], double[]) AutofocusSecondSweepStatic(IGenICamDeviceController camera, IIcc4CPwmDeviceController controller, double fineSweepStep,
    double fineSweepStart, double fineSweepEnd, double timeFrameAF, bool isCurrent, float lensSettleTime, float exposureTimeAf,
        float coarseSweelTriggerTimeShift, float coarseSweepStep, float fineSweepConstant)
        {
            // Each stair lasts at least the frame period, and longer when settle time (ms), 5 % of
            // a frame and exposure (µs) add up to more. For example, 5 ms, a 0.002 s frame and
            // 1000 µs give 0.0061 s.
            double frameDuration = (timeFrameAF >= (lensSettleTime / 1000.0 + 0.05f * timeFrameAF + exposureTimeAf / 1000000.0)) ? timeFrameAF : lensSettleTime / 1000.0 + 0.05f * timeFrameAF + exposureTimeAf / 1000000.0;

            List<double> thresholdValues = new List<double>();
            // Same midpoint construction and three-decimal rounding of the stair count as the
            // coarse preset, here without the float cast.
            for (int i = 0; i < (int)Math.Round((fineSweepEnd - fineSweepStart) / fineSweepStep, 3); i++)
            {
                thresholdValues.Add(Math.Round(fineSweepStart + (i + 0.5) * fineSweepStep, 4));
            }

            // An empty range makes First throw here, before any register is written.
            double signalStart = thresholdValues.First() - (fineSweepStep / 2);
            double signalEnd = thresholdValues.Last() + (fineSweepStep / 2);

            int noSteps = thresholdValues.Count;
            double focalTime = noSteps * frameDuration;

            double amplitude = (signalEnd - signalStart) / 2;

            // Channel 1's generator registers: channel 0's 24578-24581 and 24587, + 256.
            controller.SetValue((int)EIcc4CRegisters.InputStageSignalGeneratorShapeChannel1, (int)EInputSignalSignalGeneratorShape.EStairUpDownTrigger);
            controller.SetValue((int)EIcc4CRegisters.InputStageSignalGeneratorFrequencyChannel1, (float)(1.0 / focalTime));
            controller.SetValue((int)EIcc4CRegisters.InputStageSignalGeneratorAmplitudeChannel1, (float)amplitude);
            controller.SetValue((int)EIcc4CRegisters.InputStageSignalGeneratorOffsetChannel1, (float)(amplitude + signalStart));
            controller.SetValue((int)EIcc4CRegisters.InputStageSignalGeneratorStairNumberChannel1, noSteps);
            controller.SetInputSignalSignalGeneratorTriggerTimeShift(EChannel.Channel1, lensSettleTime);

            var diopterInputs = new List<double>();
            List<Mat> finalImages = new List<Mat>();
            // Reused to hold the value assigned to each captured frame: signalStart plus one fine
            // step per frame. These are stair lower edges, not the midpoints computed above.
            thresholdValues = new List<double>();

            double value2 = signalStart;
            controller.SetInputSignalSignalGeneratorRunning(EChannel.Channel1, true);
            controller.SetInputSignalStageSystem(EChannel.Channel1, EInputSignalStageSystem.EFocalPowerControl);

			// Stops after one frame per stair, or at the first null frame.
			while (finalImages.Count != noSteps)
            {
                Mat frame = camera.GetMatImage();
                if (frame != null)
                {
                    thresholdValues.Add(value2);
                    finalImages.Add(frame);
                    value2 += fineSweepStep;
                }
                else
                {
                    Console.WriteLine("no image");
                    break;
                }
            }

            foreach (Mat img in finalImages)
            {
                Mat processedImage = Dst(img);
                double contrast = Tenengrad(processedImage);
                diopterInputs.Add(contrast);
                processedImage.Dispose();
            }

            if (thresholdValues.Count != diopterInputs.Count)
            {
                Console.WriteLine($"Do not correspond: {fineSweepStep}[mA or FP] with len value-contrast: {thresholdValues.Count}-{diopterInputs.Count}");
            }

            // Ignore BY jump
            thresholdValues = thresholdValues.Skip(1).ToList();
            diopterInputs = diopterInputs.Skip(1).ToList();

            // At least two frames are needed, because the first was skipped; Max throws on an
            // empty list.
            int maxIndex = diopterInputs.IndexOf(diopterInputs.Max());

            // This default range spans the measured values and is only replaced when the fit
            // succeeds.
            double[] xValuesRange = MathNet.Numerics.Generate.LinearSpaced(100, thresholdValues.Min(), thresholdValues.Max());
            double widthInitialGuess = coarseSweepStep;
            // Starting values: amplitude is the square root of the highest contrast, centre is its
            // lens value, width is one coarse step and offset is the lowest contrast.
            double ampInitialGuess =  Math.Sqrt(diopterInputs.Max());
            double centerInitialGuess = thresholdValues[maxIndex];
            double shiftInitialGuess = diopterInputs.Min();
            double[] fittedLorentzCurveRange;

            try
            {
                Vector<double> initialGuess = Vector<double>.Build.Dense(new double[] { ampInitialGuess, centerInitialGuess, widthInitialGuess, shiftInitialGuess });
                Vector<double> xValues = Vector<double>.Build.Dense(thresholdValues.ToArray());
                Vector<double> yValues = Vector<double>.Build.Dense(diopterInputs.ToArray());
                var objective = ObjectiveFunction.NonlinearModel((Vector<double> parameters, Vector<double> x) => x.Map(xi => parameters[0] / (1 + Math.Pow((xi - parameters[1]) / parameters[2], 2)) + parameters[3]),
                    xValues, yValues);
                var solver = new LevenbergMarquardtMinimizer();
                var result = solver.FindMinimum(objective, initialGuess);

                double amp = result.MinimizingPoint[0];
                double cen = result.MinimizingPoint[1];
                double sigma = result.MinimizingPoint[2];
                double shift = result.MinimizingPoint[3];

                // The plotted curve spans the fitted centre plus or minus fineSweepConstant coarse
                // steps, the same width as the coarse sweep's window.
                xValuesRange = MathNet.Numerics.Generate.LinearSpaced(100, cen - coarseSweepStep * fineSweepConstant, cen + coarseSweepStep * fineSweepConstant);
                fittedLorentzCurveRange = xValuesRange.Select(x => amp / (1 + Math.Pow((x - cen) / sigma, 2)) + shift).ToArray();
                value2 = cen;
            } catch
            {
                Console.WriteLine("Lorentzian fitting wasn't successful, maximum contrast used as value center");
                xValuesRange = new double[] { thresholdValues[maxIndex] };
                fittedLorentzCurveRange = new double[] { diopterInputs[maxIndex] };
                value2 = thresholdValues[maxIndex];
            }


            // Leaves stair mode before the static value is written, so the lens stays at value2.
            controller.SetInputSignalStageSystem(EChannel.Channel1, EInputSignalStageSystem.EDirectControl);
			if (isCurrent)
            {
                controller.SetInputSignalStaticInputCurrent(EChannel.Channel1, (float) value2);
            }
            else
            {
                controller.SetInputSignalStaticInputFocalPower(EChannel.Channel1, (float)value2);
            }
            return (
                value2,
                thresholdValues,
                diopterInputs,
                xValuesRange,
                fittedLorentzCurveRange
            );

        }


        /// <summary>
        /// Builds the 3×3 system with rows [x², x, 1] for a·x²+b·x+c through the three points, and
        /// returns null for anything but exactly three pairs.
        /// </summary>
        static double[] FitParabola(double[] x, double[] y)
        {
            if (x.Length != 3 || y.Length != 3)
            {
                Console.WriteLine("Error: Exactly 3 points are required to fit a parabola.");
                return null;
            }

            double[,] A = new double[3, 3];
            double[] B = new double[3];

            for (int i = 0; i < 3; i++)
            {
                A[i, 0] = x[i] * x[i];  // x^2 term
                A[i, 1] = x[i];         // x term
                A[i, 2] = 1;            // constant term
                B[i] = y[i];
            }

            return SolveLinearSystem(A, B);
        }

        /// <summary>
        /// Gaussian elimination on the augmented matrix with no row exchanges, followed by back
        /// substitution. It returns null as soon as a diagonal entry's magnitude at its turn is
        /// below 1e-10.
        /// </summary>
        static double[] SolveLinearSystem(double[,] A, double[] B)
        {
            int n = B.Length;
            double[,] augmentedMatrix = new double[n, n + 1];

            // Create augmented matrix
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    augmentedMatrix[i, j] = A[i, j];
                }
                augmentedMatrix[i, n] = B[i];
            }

            // Gaussian elimination
            for (int i = 0; i < n; i++)
            {
                double pivot = augmentedMatrix[i, i];

                // In FitParabola's system the first pivot is x0². A left neighbour of exactly 0
                // therefore returns null, and the caller falls back to the maximum sample.
                if (Math.Abs(pivot) < 1e-10)
                {
                    return null; // Singular matrix
                }

                // Normalize row i
                for (int j = i; j < n + 1; j++)
                {
                    augmentedMatrix[i, j] /= pivot;
                }

                // Eliminate other rows
                for (int k = i + 1; k < n; k++)
                {
                    // Only rows below are cleared, which leaves an upper-triangular matrix with a
                    // unit diagonal for the back substitution.
                    double factor = augmentedMatrix[k, i];
                    for (int j = i; j < n + 1; j++)
                    {
                        augmentedMatrix[k, j] -= factor * augmentedMatrix[i, j];
                    }
                }
            }

            // Back substitution
            double[] solution = new double[n];
            // Runs from the last unknown upward; each row subtracts the already-solved unknowns to
            // its right.
            for (int i = n - 1; i >= 0; i--)
            {
                solution[i] = augmentedMatrix[i, n];
                for (int j = i + 1; j < n; j++)
                {
                    solution[i] -= augmentedMatrix[i, j] * solution[j];
                }
            }

            return solution;
        }

        /// <summary>
        /// The callback path: a coarse sweep over the full range, a finer sweep around its peak, a
        /// merge, a curve fit, a plausibility check against the coarse peak, and finally the lens
        /// moved to the result.
        /// </summary>
        public AutofocusResults Autofocus(float diopterStart, float diopterEnd, Action<float> setDiopter, Func<Mat> getImage,
            int lensSettleTime, float coarseSweepDelta, float fineSweepDelta, string? savePath = null)
        {
            // Reset image index at the beginning of autofocus
            if (savePath != null)
            {
                _imageIndex = 0;
            }
            
            // The argument order matches AutofocusFirstSweep's signature, which takes the end
            // before the start.
            AutofocusFirstSweep(diopterEnd, diopterStart, getImage, setDiopter, lensSettleTime, out var diopter1, out var contrast1, coarseSweepDelta, 
                fineSweepDelta, out var threshold, out var diopterAround, savePath);

            // The coarse sweep's highest contrast sets when the fine sweep may stop early.
            AutofocusSecondSweep(diopterAround, getImage, setDiopter, lensSettleTime, out var diopter2, out var contrast2, threshold, contrast1.Max(), 
                coarseSweepDelta, fineSweepDelta, savePath);

            MergeSweeps(diopter1, diopter2, contrast1, contrast2, out var diopterFinal, out var contrastFinal);
            // The focus offset of 0 means the returned value is the fit's peak position unchanged.
            var bestFocus = FindTheFit(diopterFinal, contrastFinal, threshold, 0, out var lorentz, out var xRange);
            bestFocus = SetBestFocusToClosestValueIfFitFailed(bestFocus, diopterAround, coarseSweepDelta, diopter2, contrast2);
            SetCameraPropertiesAfterAutofocus(setDiopter, bestFocus, coarseSweepDelta, diopterStart);

            // Result order: fitted curve, merged points, fine-sweep points, best focus,
            // coarse-sweep points.
            return new AutofocusResults(new DiopterContrastPoints(lorentz, xRange.ToList()),
                new DiopterContrastPoints(contrastFinal, diopterFinal), new DiopterContrastPoints(contrast2, diopter2), bestFocus, 
                new DiopterContrastPoints(contrast1, diopter1));
        }

        public float BestFocus(List<(double Diopter, Mat Image)> imagesWithDiopters)
        {
            // Dst disposes every image that is not 8-bit single-channel, so colour Mats in the
            // caller's list are disposed by this call.
            var contrasts = imagesWithDiopters.Select(imageWithDpt => Tenengrad(Dst(imageWithDpt.Image))).ToList();
            GetDiopterAroundAndThreshold(imagesWithDiopters.Select(imageWithDpt => imageWithDpt.Diopter).ToList(), contrasts, out var threshold, out var diopterAround);
            // Returns the same kind of value as the callback path, but with no lens movement and
            // no plausibility window.
            return FindTheFit(imagesWithDiopters.Select(imageWithDpt => imageWithDpt.Diopter).ToList(), contrasts, threshold, 0, out var lorentz, out var xRange);
        }

        private void InitializeFit()
        {
            // fit initialization so runtime of fit function is better on the first call
            FindTheFit(FitInitialization.DiopterExample, FitInitialization.ContrastExample, 46.68192875282829,
                0, out _, out _);
        }

        /// <summary>
        /// This method merges the 2 sweeps together
        /// </summary>
        private void MergeSweeps(List<double> diopter1, List<double> diopter2, List<double> contrast1, List<double> contrast2,
            out List<double> diopterFinal, out List<double> contrastFinal)
        {
            // If no element qualifies, FindIndex returns −1, and −1 skips that part of the merge.
            int index1 = diopter1.FindIndex(diopter => diopter >= diopter2[0] - 0.2);
            // Example: diopter1 0, 0.5, 1.0, 1.5, 2.0 and diopter2 0.8 to 1.3 give index1 2 and
            // index2 3, merging to 0, 0.5, 1.0, 0.8…1.3, 1.5, 2.0. The element at index1 itself is
            // kept, so the merged list is not strictly ascending. diopter2 must be non-empty.
            int index2 = diopter1.FindIndex(diopter => diopter >= diopter2.Last() + 0.2);

            diopterFinal = new List<double>();
            contrastFinal = new List<double>();
            if (index1 != -1)
            {
                diopterFinal = diopter1.GetRange(0, index1 + 1);
                contrastFinal = contrast1.GetRange(0, index1 + 1);
            }

            diopterFinal = diopterFinal.Concat(diopter2).ToList();
            contrastFinal = contrastFinal.Concat(contrast2).ToList();

            if (index2 != -1)
            {
                diopterFinal = diopterFinal.Concat(diopter1.GetRange(index2, diopter1.Count - index2)).ToList();
                contrastFinal = contrastFinal.Concat(contrast1.GetRange(index2, contrast1.Count - index2)).ToList();
            }
        }

        /// <summary>
        /// Validates the input, then estimates a measured peak, searches for the best Lorentzian,
        /// and throws OverExposureException on a non-finite curve. If IsFitReliable rejects the
        /// fit, it returns the measured peak and replaces the curve with a linear interpolation of
        /// the data.
        /// </summary>
        private float FindTheFit(List<double> diopterFinal, List<double> contrastFinal, double threshold, float focusOffset,
            out List<double> lorentz, out List<double> xRange)
        {
            if (diopterFinal == null || contrastFinal == null || diopterFinal.Count == 0 || contrastFinal.Count == 0 || diopterFinal.Count != contrastFinal.Count)
            {
                throw new ArgumentException("Autofocus fit requires equally sized non-empty diopter and contrast collections.");
            }

            var measuredPeak = EstimateMeasuredPeak(diopterFinal, contrastFinal);
            // The plot range runs from the first to the last entry, with its density set by
            // GetPlotPointCount.
            xRange = MathNet.Numerics.Generate.LinearSpaced(GetPlotPointCount(diopterFinal), diopterFinal[0], diopterFinal.Last()).ToList();

            double ampInitaialGuess = 0.2;
            double widthInitialGuess = contrastFinal.Max() * Math.PI * ampInitaialGuess;
            double centerInitialGuess = diopterFinal[contrastFinal.IndexOf(contrastFinal.Max())];
            double shiftInitialGuess = threshold;
            var bestFit = OptimizeCurveFit(diopterFinal.ToArray(), contrastFinal.ToArray(), widthInitialGuess, centerInitialGuess, ampInitaialGuess, shiftInitialGuess);

            lorentz = xRange.Select(x => Lorentzian(x, bestFit.Item1, bestFit.Item2, bestFit.Item3, bestFit.Item4)).ToList();

            if (lorentz.Count == 0 || lorentz.Any(double.IsNaN) || lorentz.Any(double.IsInfinity))
            {
                throw new OverExposureException();
            }

            if (!IsFitReliable(diopterFinal, contrastFinal, lorentz, xRange, measuredPeak))
            {
                xRange = MathNet.Numerics.Generate.LinearSpaced(GetPlotPointCount(diopterFinal), diopterFinal[0], diopterFinal.Last()).ToList();
                lorentz = xRange.Select(x => InterpolateContrast(diopterFinal, contrastFinal, x)).ToList();
                // The reported value is the three-point parabola vertex from EstimateMeasuredPeak,
                // or the raw maximum when that estimate was rejected.
                return (float)measuredPeak.Item1 - focusOffset;
            }

            int maxIndex = lorentz.IndexOf(lorentz.Max());
            // The peak's precision is limited by the plot grid spacing, at least 400 points over
            // the span.
            return (float)xRange[maxIndex] - focusOffset;
        }

        /// <summary>
        /// This method checks if the fit (bestFocus) is not too far away from the peak found in the first sweep and if it is, it sets the bestFocus to the peak found in the second sweep
        /// </summary>
        private static float SetBestFocusToClosestValueIfFitFailed(float bestFocus, double diopterAround, float stepSize1, List<double> diopter2, List<double> contrast2)
        {
            // Accepts the fit within plus or minus 1.5 coarse steps of the coarse peak; around 1.0
            // with step 0.5, that is 0.25 to 1.75.
            if (bestFocus < diopterAround - stepSize1 * 1.5 || bestFocus > diopterAround + stepSize1 * 1.5)
            {
                bestFocus = (float)diopter2[contrast2.IndexOf(contrast2.Max())];
            }

            return bestFocus;
        }

        /// <summary>
        /// This method sets the camera properties after the autofocus (going from -stepsize because of the delay between setting and reading values from camera)
        /// </summary>
        private static void SetCameraPropertiesAfterAutofocus(Action<float> setDiopter, float bestFocus, float coarseSweepDelta, float diopterStart)
        {
            // Math.Max keeps the first move inside the range: with best focus 0.2, step 0.5 and
            // start 0, the lens goes to 0 and then to 0.2.
            setDiopter(Math.Max(bestFocus - coarseSweepDelta, diopterStart));
            setDiopter(bestFocus);
        }

        /// <summary>
        /// Walks upward in fine steps from below the coarse peak. It stops early once contrast has
        /// reached the coarse maximum and then falls under 1.1 times the threshold, and restarts
        /// lower when the first two samples show it began past the peak.
        /// </summary>
        private void AutofocusSecondSweep(double diopterAround, Func<Mat> getImage, Action<float> setDiopter, int lensSettleTime,
            out List<double> diopter2, out List<double> contrast2, double threshold, double contrast1Max, float stepSize1, 
            float stepSize2, string? savePath)
        {
            diopter2 = new List<double>();
            contrast2 = new List<double>();
            // A coarse peak above five times the threshold moves the start closer; with step 0.5
            // the start offset becomes 0.375 instead of 0.5.
            double newStepSize1 = contrast1Max > 5 * threshold ? stepSize1 * 0.75 : stepSize1;
            float diopter = (float)(diopterAround - newStepSize1);

            // The lens is first placed 1.25 fine steps below the start, so the first sample is
            // reached from below, as in the coarse sweep.
            setDiopter(diopter - stepSize2 * 1.25f);

            // to get data when next to peak we cut the measurement as soon as it falls under threshold, otherwise it when origin is bigger, it can measure long and non helpful values
            bool stopwhenless = false;

            // The upper bound uses the unreduced coarse step, so the reduced start only lengthens
            // the span below the peak.
            while (diopter < diopterAround + stepSize1 * 0.75)
            {
                setDiopter(diopter);
                System.Threading.Thread.Sleep(lensSettleTime);
                diopter2.Add(diopter);
                var image = Dst(getImage());
                SaveMat(image, diopter, savePath);
                var variance = Tenengrad(image);
                contrast2.Add(variance);
                if (stopwhenless && variance < 1.1 * threshold)
                {
                    break;
                }

                if (variance >= contrast1Max)
                {
                    stopwhenless = true;
                }

                diopter += stepSize2;
                // Because the lists are cleared, the test can fire again after two more samples.
                // Each restart moves back 0.6 coarse steps after advancing two fine steps; with
                // 0.1 and 0.5 that is a net 0.1 lower.
                if (contrast2.Count == 2 && contrast2[0] > contrast2[1] && contrast2[0] > 1.2 * threshold)
                {
                    diopter2 = new List<double>();
                    contrast2 = new List<double>();
                    diopter -= stepSize1 * 0.6f;
                }
            }
        }

        /// <summary>
        /// The lens value is accumulated in float, so whether diopterEnd itself is sampled depends
        /// on rounding: ten additions of 0.1f exceed 1.0 slightly, and the last step is not taken.
        /// </summary>
        private void AutofocusFirstSweep(float diopterEnd, float diopterStart, Func<Mat> getImage, Action<float> setDiopter, int lensSettleTime, 
            out List<double> diopter1, out List<double> contrast1, float stepSize1, float stepSize2, out double threshold, out double diopterAround, string? savePath)
        {
            contrast1 = new List<double>();
            diopter1 = new List<double>();
            float diopter = diopterStart;
            setDiopter(diopter - stepSize2 * 1.25f);

            for (; diopter <= diopterEnd; diopter += stepSize1) // Autofocus
            {
                setDiopter(diopter);
                System.Threading.Thread.Sleep(lensSettleTime);
                diopter1.Add(diopter);
                var image = Dst(getImage());
                SaveMat(image, diopter, savePath);

                var contrast = Tenengrad(image);
                contrast1.Add(contrast);

                image.Dispose();
            }

            // The peak position and the background threshold come from the coarse data alone.
            GetDiopterAroundAndThreshold(diopter1, contrast1, out threshold, out diopterAround);
        }

        /// <summary>
        /// Takes the lens value at the first maximum. The threshold averages the contrast on the
        /// side farther from the peak: after it for a negative peak, before it otherwise, skipping
        /// the two neighbours. For example, with 10 samples and a positive peak at index 6, it
        /// averages indices 0 to 3.
        /// </summary>
        private static void  GetDiopterAroundAndThreshold(List<double> diopter1, List<double> contrast1, out double threshold, out double diopterAround)
        {
            int thresholdIndex = contrast1.IndexOf(contrast1.Max());
            diopterAround = diopter1[thresholdIndex];
            // At least one sample is always averaged: a negative peak at the last index uses the
            // last sample, and a positive peak at index 0 uses the first.
            threshold = diopterAround < 0
                ? contrast1.GetRange(Math.Min(thresholdIndex + 2, contrast1.Count - 1), Math.Max(contrast1.Count - (thresholdIndex + 2), 1)).Average()
                : contrast1.GetRange(0, Math.Max(thresholdIndex - 2, 1)).Average();
        }

        /// <summary>
        /// Returns the input itself for 8-bit single-channel images. Otherwise it returns a new
        /// grayscale Mat and disposes the input, which BGR2GRAY requires to have three or four
        /// channels. The caller owns whatever comes back.
        /// </summary>
        private static Mat Dst(Mat frame)
        {
            Mat gray = new Mat();
            if (!frame.Type().Equals(MatType.CV_8UC1))
            {
                Cv2.CvtColor(frame, gray, ColorConversionCodes.BGR2GRAY);
                frame.Dispose();
            }
            else
            {
                return frame;
            }
            return gray;
        }

        /// <summary>
        /// Returns the squared standard deviation of a 3×3 Laplacian computed at the image's own
        /// depth.
        /// </summary>
        public double Variance(Mat image)
        {
            using (var imageLap = new Mat())
            {
                Cv2.Laplacian(image, imageLap, image.Type().Depth, 3, 1, 0, BorderTypes.Default);
                Cv2.MeanStdDev(imageLap, out Scalar _, out Scalar sDev);

                return sDev.Val0 * sDev.Val0;
            }
        }

        private void SaveMat(Mat image, float diopter, string? savePath)
        {
            if (savePath != null)
            {
                SaveBitmap(image, diopter, savePath);
            }
        }

        /// <summary>
        /// Writes, for example, savePath\Autofocus\AutoFocus_3(1.25).png, creating the folder if
        /// needed. The index goes up after every save, so names stay distinct within one run.
        /// </summary>
        private void SaveBitmap(Mat matrix, float diopter, string savePath)
        {
            System.Drawing.Bitmap bitmap = matrix.ToBitmap();
            string newSavePathWithAutofocus = savePath + "\\Autofocus";
            Directory.CreateDirectory(newSavePathWithAutofocus);
            bitmap.Save(newSavePathWithAutofocus + "\\AutoFocus_" + _imageIndex + "(" + Math.Round(diopter, 3) + ").png");
            
            // Increment image index for next save attempt
            _imageIndex++;
        }

        /// <summary>
        /// Computes per-pixel magnitude from the real and imaginary planes of a complex spectrum,
        /// then averages it only where the mask is non-zero, which excludes the central square.
        /// </summary>
        private double CalculateMeanMagnitude(Mat image)
        {
            Mat[] planes = Cv2.Split(image);
            Cv2.Magnitude(planes[0], planes[1], planes[0]);
            return planes[0].Mean(CreateMask(image)).Val0;
        }
        /// <summary>
        /// Applies 5×5 Sobel derivatives in x and y in 32-bit float, then averages the gradient
        /// magnitude over the first channel; sharper edges give larger values. The three temporary
        /// Mats are released before returning.
        /// </summary>
        private double Tenengrad(Mat frame)
        {
            Mat Gx = new Mat();
            Cv2.Sobel(frame, Gx, MatType.CV_32F, 1, 0, 5, 1, 0, BorderTypes.Default);
            Mat Gy = new Mat();
            Cv2.Sobel(frame, Gy, MatType.CV_32F, 0, 1, 5, 1, 0, BorderTypes.Default);
            Mat G = new Mat();
            Cv2.Magnitude(Gx, Gy, G);
            Scalar v = G.Mean();
            Gx.Dispose();
            Gy.Dispose();
            G.Dispose();
            return v.Val0;
        }


        /// <summary>
        /// A frequency-domain sharpness score: the image is converted to double, padded and
        /// transformed, quadrants are swapped so low frequencies sit at the centre, and the mean
        /// magnitude outside the central square is returned.
        /// </summary>
        public double Fourier(Mat image)
        {
            using (Mat image2 = new Mat())
            {
                image.ConvertTo(image2, MatType.CV_64F);

                using (Mat result = new Mat())
                {
                    DftWithSizeOptimalization(image2, result);
                    // FftShift swaps quadrants in place and returns the same Mat, so centered and
                    // result refer to one buffer.
                    Mat centered = FftShift(result);
                    return CalculateMeanMagnitude(centered);
                }
            }
        }

        /// <summary>
        /// Zeros are added only at the bottom and right to reach sizes OpenCV transforms quickly; a
        /// 1001-row image, for instance, is padded to 1024 rows.
        /// </summary>
        private static void DftWithSizeOptimalization(Mat image2, Mat dst)
        {
            Mat src = new Mat();
            int m = Cv2.GetOptimalDFTSize(image2.Rows);
            int n = Cv2.GetOptimalDFTSize(image2.Cols);
            Cv2.CopyMakeBorder(image2, src, 0, m - image2.Rows, 0, n - image2.Cols, BorderTypes.Constant,
              new Scalar(0));
            Cv2.Dft(src, dst, DftFlags.ComplexOutput);
        }

        /// <summary>
        /// Width sets the half-side in both directions; for 640×480 the radius is 42, giving an
        /// 84×84 zero square at (278, 198). Images narrower than 15 pixels get a mask of all ones.
        /// </summary>
        private Mat CreateMask(Mat image)
        {
            var radius = image.Width / 15;
            int x = image.Width / 2 - radius;
            int y = image.Height / 2 - radius;
            Mat mask = new Mat(image.Height, image.Width, MatType.CV_8UC1, new Scalar(1));
            if (radius == 0)
            {
                return mask;
            }

            mask.SubMat(new Rect(x, y, radius * 2, radius * 2)).SetTo(new Scalar(0));
            return mask;
        }

        /// <summary>
        /// For odd sizes, the last row and column lie outside all four quadrants and stay where
        /// they are.
        /// </summary>
        private Mat FftShift(Mat mat)
        {
            int cx = mat.Cols / 2;
            int cy = mat.Rows / 2;
            Mat q0 = new Mat(mat, new Rect(new Point(0, 0), new Size(cx, cy)));    // Top-Left - Create a ROI per quadrant
            Mat q1 = new Mat(mat, new Rect(new Point(cx, 0), new Size(cx, cy)));   // Top-Right
            Mat q2 = new Mat(mat, new Rect(new Point(0, cy), new Size(cx, cy)));   // Bottom-Left
            Mat q3 = new Mat(mat, new Rect(new Point(cx, cy), new Size(cx, cy)));  // Bottom-Right
            Mat tmp = new Mat();                            // swap quadrants (Top-Left with Bottom-Right)
            q0.CopyTo(tmp);
            q3.CopyTo(q0);
            tmp.CopyTo(q3);
            q1.CopyTo(tmp);                                 // swap quadrant (Top-Right with Bottom-Left)
            q2.CopyTo(q1);
            tmp.CopyTo(q2);
            return mat;
        }

        /// <summary>
        /// Multi-start fit: each centre, width and shift candidate, up to 4×5×3, is scored once as
        /// a raw guess and once after Levenberg–Marquardt, and the lowest sum of squared errors
        /// wins. A flat line at the mean serves as the fallback whenever nothing beats it or the
        /// winner's curve is nearly flat.
        /// </summary>
        public (double, double, double, double) OptimizeCurveFit(double[] xValues, double[] yValues, double amp1, double cen1, double sigma1, double shift1)
        {
            double xRange = Math.Max(xValues.Max() - xValues.Min(), 1e-9);
            double yAverage = yValues.Average();
            double yMax = yValues.Max();

            var centerCandidates = new[]
            {
                cen1,
                xValues[yValues.ToList().IndexOf(yMax)],
                xValues.Average(),
                (xValues.Min() + xValues.Max()) / 2.0
            }.Distinct().ToArray();

            var widthCandidates = new[]
            {
                Math.Abs(sigma1),
                xRange / 20.0,
                xRange / 5.0,
                xRange,
                xRange * 10.0
            }.Distinct().Where(width => width > 1e-9).ToArray();

            var shiftCandidates = new[]
            {
                shift1,
                yAverage,
                yValues.Min()
            }.ToArray();

            // Zero amplitude makes Lorentzian constant, so this fallback is a horizontal line at
            // the average contrast.
            var fallback = (0.0, cen1, Math.Max(Math.Abs(sigma1), 1e-9), yAverage);
            var bestParameters = fallback;
            var bestError = GetCurveFitError(xValues, yValues, fallback);

            foreach (var center in centerCandidates)
            {
                foreach (var width in widthCandidates)
                {
                    foreach (var shift in shiftCandidates)
                    {
                        // Sized so the guess peaks at yMax, since Lorentzian's height is
                        // amp²/(π·width²). A height of 4 with width 0.5 gives amp ≈ 1.772.
                        var amp = Math.Sqrt(Math.Max(yMax - shift, 0) * Math.PI) * width;
                        var initialGuess = (amp, center, width, shift);

                        bestParameters = UpdateBestFit(xValues, yValues, initialGuess, bestParameters, ref bestError);

                        var solvedParameters = OptimizeCurveFitWithLevenbergMarquardt(xValues, yValues, initialGuess);
                        bestParameters = UpdateBestFit(xValues, yValues, solvedParameters, bestParameters, ref bestError);
                    }
                }
            }

            // The best fit must beat the flat line by more than 1e-9 to be used.
            if (bestError >= GetCurveFitError(xValues, yValues, fallback) - 1e-9)
            {
                return fallback;
            }

            var bestCurve = xValues.Select(value => Lorentzian(value, bestParameters.Item1, bestParameters.Item2, bestParameters.Item3, bestParameters.Item4)).ToArray();
            // A curve varying by less than 0.001 over the data is treated as flat.
            if (bestCurve.Max() - bestCurve.Min() < 0.001)
            {
                return fallback;
            }

            return bestParameters;
        }

        /// <summary>
        /// Any exception from the minimizer returns the starting guess instead, so one failed start
        /// does not end the search.
        /// </summary>
        private static (double, double, double, double) OptimizeCurveFitWithLevenbergMarquardt(double[] xValues, double[] yValues, (double Amp, double Center, double Sigma, double Shift) initialGuess)
        {
            try
            {
                Vector<double> xVector = Vector<double>.Build.Dense(xValues);
                Vector<double> yVector = Vector<double>.Build.Dense(yValues);
                Vector<double> startPoint = Vector<double>.Build.Dense(new[] { initialGuess.Amp, initialGuess.Center, initialGuess.Sigma, initialGuess.Shift });

                var objective = ObjectiveFunction.NonlinearModel((Vector<double> parameters, Vector<double> x) => x.Map(value => Lorentzian(value, parameters[0], parameters[1], parameters[2], parameters[3])), xVector, yVector);
                var solver = new LevenbergMarquardtMinimizer();
                var result = solver.FindMinimum(objective, startPoint);

                return NormalizeFitParameters((
                    result.MinimizingPoint[0],
                    result.MinimizingPoint[1],
                    result.MinimizingPoint[2],
                    result.MinimizingPoint[3]
                ));
            }
            catch
            {
                return NormalizeFitParameters(initialGuess);
            }
        }

        /// <summary>
        /// Candidates with a NaN, infinite or equal error are rejected, so ties keep the earlier
        /// parameters. An accepted candidate also lowers currentBestError through the ref.
        /// </summary>
        private static (double, double, double, double) UpdateBestFit(
            double[] xValues,
            double[] yValues,
            (double Amp, double Center, double Sigma, double Shift) candidate,
            (double Amp, double Center, double Sigma, double Shift) currentBest,
            ref double currentBestError)
        {
            var normalizedCandidate = NormalizeFitParameters(candidate);
            var candidateError = GetCurveFitError(xValues, yValues, normalizedCandidate);
            if (double.IsNaN(candidateError) || double.IsInfinity(candidateError) || candidateError >= currentBestError)
            {
                return currentBest;
            }

            currentBestError = candidateError;
            return normalizedCandidate;
        }

        /// <summary>
        /// Sum of squared differences between model and data, with no averaging or root taken.
        /// </summary>
        private static double GetCurveFitError(double[] xValues, double[] yValues, (double Amp, double Center, double Sigma, double Shift) parameters)
        {
            double error = 0;
            for (int i = 0; i < xValues.Length; i++)
            {
                var fitted = Lorentzian(xValues[i], parameters.Amp, parameters.Center, parameters.Sigma, parameters.Shift);
                var diff = fitted - yValues[i];
                error += diff * diff;
            }

            return error;
        }

        /// <summary>
        /// Lorentzian uses only wid² and wid⁴, so the sign of the width does not change the curve.
        /// The 1e-12 floor avoids 0/0 at x = cen.
        /// </summary>
        private static (double, double, double, double) NormalizeFitParameters((double Amp, double Center, double Sigma, double Shift) parameters)
        {
            return (
                parameters.Amp,
                parameters.Center,
                Math.Max(Math.Abs(parameters.Sigma), 1e-12),
                parameters.Shift
            );
        }

        /// <summary>
        /// Refines the first maximum with the parabola through it and its neighbours. It keeps the
        /// raw sample at an edge, with coincident x values, on a non-concave fit, or when the
        /// vertex leaves the neighbours' range. For (0,1), (1,3), (2,2) the vertex is x ≈ 1.167
        /// with contrast ≈ 3.042.
        /// </summary>
        private static (double Center, double Contrast, int Index) EstimateMeasuredPeak(IReadOnlyList<double> diopters, IReadOnlyList<double> contrasts)
        {
            int maxIndex = 0;
            for (int i = 1; i < contrasts.Count; i++)
            {
                if (contrasts[i] > contrasts[maxIndex])
                {
                    maxIndex = i;
                }
            }

            var peak = (diopters[maxIndex], contrasts[maxIndex], maxIndex);
            if (maxIndex <= 0 || maxIndex >= diopters.Count - 1)
            {
                return peak;
            }

            var x0 = diopters[maxIndex - 1];
            var x1 = diopters[maxIndex];
            var x2 = diopters[maxIndex + 1];
            var y0 = contrasts[maxIndex - 1];
            var y1 = contrasts[maxIndex];
            var y2 = contrasts[maxIndex + 1];

            var denominator = (x0 - x1) * (x0 - x2) * (x1 - x2);
            if (Math.Abs(denominator) < 1e-12)
            {
                return peak;
            }

            var a = (x2 * (y1 - y0) + x1 * (y0 - y2) + x0 * (y2 - y1)) / denominator;
            if (a >= 0 || double.IsNaN(a) || double.IsInfinity(a))
            {
                return peak;
            }

            var b = (x2 * x2 * (y0 - y1) + x1 * x1 * (y2 - y0) + x0 * x0 * (y1 - y2)) / denominator;
            var center = -b / (2 * a);
            if (center < Math.Min(x0, x2) || center > Math.Max(x0, x2) || double.IsNaN(center) || double.IsInfinity(center))
            {
                return peak;
            }

            // The bracketed term is the constant c, recovered from the first point; the value is
            // the parabola's height at its vertex.
            var contrast = a * center * center + b * center + (y0 - a * x0 * x0 - b * x0);
            return (center, contrast, maxIndex);
        }

        /// <summary>
        /// Rejects a fit for any of four reasons: a non-finite error, a poor overall match, a peak
        /// too far from the measured one, or a fitted peak too low compared with the measured one.
        /// </summary>
        private static bool IsFitReliable(
            IReadOnlyList<double> diopters,
            IReadOnlyList<double> contrasts,
            IReadOnlyList<double> fittedCurve,
            IReadOnlyList<double> fittedRange,
            (double Center, double Contrast, int Index) measuredPeak
        )
        {
            int fittedMaxIndex = 0;
            for (int i = 1; i < fittedCurve.Count; i++)
            {
                if (fittedCurve[i] > fittedCurve[fittedMaxIndex])
                {
                    fittedMaxIndex = i;
                }
            }

            var fittedPeakContrast = fittedCurve[fittedMaxIndex];
            var fittedPeakDiopter = fittedRange[fittedMaxIndex];
            var averageContrast = contrasts.Average();
            // rmse holds a sum of squared errors, not a root; rejecting it above 0.75 times this
            // total variance is the same as requiring R² of at least 0.25.
            var totalSignal = contrasts.Sum(value => Math.Pow(value - averageContrast, 2));

            double rmse = 0;
            for (int i = 0; i < diopters.Count; i++)
            {
                var fitted = InterpolateCurveValue(fittedRange, fittedCurve, diopters[i]);
                var error = fitted - contrasts[i];
                rmse += error * error;
            }

            // The allowed distance is the larger of 0.75 of the smallest step and 15 % of the
            // span; values 0 to 2 with a 0.1 step allow 0.3.
            var maxMeasuredStep = Math.Max(GetMinimumPositiveStep(diopters) * 0.75, (diopters[diopters.Count - 1] - diopters[0]) * 0.15);
            var distanceToPeak = Math.Abs(fittedPeakDiopter - measuredPeak.Center);
            var fittedPeakHeight = fittedPeakContrast - averageContrast;
            var measuredPeakHeight = measuredPeak.Contrast - averageContrast;

            if (double.IsNaN(rmse) || double.IsInfinity(rmse))
            {
                return false;
            }

            if (totalSignal > 1e-9 && rmse > totalSignal * 0.75)
            {
                return false;
            }

            if (distanceToPeak > maxMeasuredStep)
            {
                return false;
            }

            // The fitted peak must rise at least 60 % as far above the mean contrast as the
            // measured peak does.
            if (measuredPeakHeight > 1e-6 && fittedPeakHeight < measuredPeakHeight * 0.6)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Aims for 30 plot points per smallest measured step, clamped to 400–5000. A span of 2
        /// with step 0.1 gives 600, while a step of 0.5 gives 120, which is raised to 400.
        /// </summary>
        private static int GetPlotPointCount(IReadOnlyList<double> diopters)
        {
            var stepSize = GetMinimumPositiveStep(diopters);
            var densityEstimate = (int)Math.Ceiling(Math.Max(diopters[diopters.Count - 1] - diopters[0], stepSize) / stepSize * 30);
            return Math.Max(400, Math.Min(5000, densityEstimate));
        }

        /// <summary>
        /// Duplicate values are ignored as steps; when no positive step exists, 1e-3 is returned so
        /// the callers never divide by zero.
        /// </summary>
        private static double GetMinimumPositiveStep(IReadOnlyList<double> values)
        {
            double minimumStep = double.MaxValue;
            for (int i = 1; i < values.Count; i++)
            {
                var step = Math.Abs(values[i] - values[i - 1]);
                if (step > 1e-9 && step < minimumStep)
                {
                    minimumStep = step;
                }
            }

            return minimumStep == double.MaxValue ? 1e-3 : minimumStep;
        }

        /// <summary>
        /// Linear interpolation that clamps to the end values outside the range. It uses the first
        /// entry not below the query, so the list is taken as ascending.
        /// </summary>
        private static double InterpolateContrast(IReadOnlyList<double> diopters, IReadOnlyList<double> contrasts, double diopter)
        {
            if (diopter <= diopters[0])
            {
                return contrasts[0];
            }

            if (diopter >= diopters[diopters.Count - 1])
            {
                return contrasts[contrasts.Count - 1];
            }

            for (int i = 1; i < diopters.Count; i++)
            {
                if (diopter <= diopters[i])
                {
                    var x0 = diopters[i - 1];
                    var x1 = diopters[i];
                    var y0 = contrasts[i - 1];
                    var y1 = contrasts[i];
                    var denominator = x1 - x0;
                    if (Math.Abs(denominator) < 1e-12)
                    {
                        return y1;
                    }

                    var ratio = (diopter - x0) / denominator;
                    return y0 + (y1 - y0) * ratio;
                }
            }

            return contrasts[contrasts.Count - 1];
        }

        /// <summary>
        /// Binary search for the bracketing pair on an ascending xRange, as LinearSpaced produces
        /// when the first value is below the last, then linear interpolation between them.
        /// </summary>
        private static double InterpolateCurveValue(IReadOnlyList<double> xRange, IReadOnlyList<double> curve, double x)
        {
            if (x <= xRange[0])
            {
                return curve[0];
            }

            if (x >= xRange[xRange.Count - 1])
            {
                return curve[curve.Count - 1];
            }

            int leftIndex = 0;
            int rightIndex = xRange.Count - 1;
            while (rightIndex - leftIndex > 1)
            {
                var midpoint = (leftIndex + rightIndex) / 2;
                if (xRange[midpoint] <= x)
                {
                    leftIndex = midpoint;
                }
                else
                {
                    rightIndex = midpoint;
                }
            }

            var denominator = xRange[rightIndex] - xRange[leftIndex];
            if (Math.Abs(denominator) < 1e-12)
            {
                return curve[leftIndex];
            }

            var ratio = (x - xRange[leftIndex]) / denominator;
            return curve[leftIndex] + (curve[rightIndex] - curve[leftIndex]) * ratio;
        }

        private static double Lorentzian(double x, double amp, double cen, double wid, double shift)
        {
            // Peak height is amp²/(π·wid²) at cen, and the curve falls to half that height at |x −
            // cen| = wid²; with wid 0.5, that is 0.25 from the centre.
            return Math.Pow(amp, 2) / Math.PI * (Math.Pow(wid, 2) / (Math.Pow(x - cen, 2) + Math.Pow(wid, 4))) + shift;
        }
    }
}
