/*
 * Autofocus for a GenICam camera and a lens driver. The normal path initialises the driver, clears
 * saved frames and crops the camera to the focus area. It keeps the exposure where needed, stops
 * the new-buffer event, and runs the inherited sweeps, merge, fit and fallback. It then restores
 * the event and moves the lens. With IsFastAutoFocus set, the work goes to one AutofocusService
 * instead. That service also loads the coarse stair, either per run or ahead of time through
 * PresetFastAutoFocus.
 */
using GeneralAutofocusSetup.Device;
using GenICamModuleSdk.Device;
using System;
using System.Linq;
using System.Windows.Forms;
using GeneralAutofocusSetup.Utils;
using OpenCvSharp;
using PelmeTia;
using OpenCvSharp.Extensions;

namespace GeneralAutofocusSetup.Services
{
    public class AutofocusServiceManager : AbstractAutofocusServiceManager, IAutofocusServiceManager
    {
        /// <summary>
        /// One service per manager, shared by fast runs and preset loading.
        /// </summary>
        private readonly AutofocusService _fastAutofocusService = new AutofocusService();

        public AutofocusResults Autofocus(AutofocusParameters autofocusParameters)
        {
            // The fast path skips every step below, including driver initialisation and removal of
            // old pictures.
            if (autofocusParameters.IsFastAutoFocus)
            {
                return FastAutofocus(autofocusParameters);
            }

            autofocusParameters.LensDriver.InitializeDriver();

            if (autofocusParameters.SavePath != null)
                RemoveOldPictures(autofocusParameters.SavePath);
            // With SkipImageCropOnCamera set, the camera's current size and offset are left as
            // they are.
            if (!autofocusParameters.SkipImageCropOnCamera)
            {
                MaintainExposureTime(autofocusParameters.GenICamController, () =>
                    SetCameraPropertiesBeforeAutofocus(
                        autofocusParameters.FocusPointX,
                        autofocusParameters.FocusPointY, autofocusParameters.PixelWidth, autofocusParameters.PixelHeight,
                        autofocusParameters.GenICamController)
                );
            }

            // Stays unregistered through both sweeps and the fit; it is registered again after the
            // fallback check, before the final lens moves.
            autofocusParameters.GenICamController.UnregisterNewBufferEvent();

            AutofocusFirstSweep(autofocusParameters.DiopterEnd, autofocusParameters.DiopterStart,
                autofocusParameters.GetImage, autofocusParameters.SetDiopter, autofocusParameters.LensSettleTime, out var diopter1,
                out var contrast1,
                autofocusParameters.CoarseSweepDelta, autofocusParameters.FineSweepDelta,
                out var threshold, out var diopterAround, autofocusParameters.SavePath);

            AutofocusSecondSweep(diopterAround, autofocusParameters.GetImage, autofocusParameters.SetDiopter, autofocusParameters.LensSettleTime, out var diopter2, out var contrast2,
                threshold, contrast1.Max(), autofocusParameters.CoarseSweepDelta,
                autofocusParameters.FineSweepDelta, autofocusParameters.SavePath);

            MergeSweeps(diopter1, diopter2, contrast1, contrast2, out var diopterFinal, out var contrastFinal);

            var bestFocus = FindTheFit(diopterFinal, contrastFinal, threshold, 0, out var lorentz, out var xRange);
            bestFocus = SetBestFocusToClosestValueIfFitFailed(bestFocus, diopterAround, autofocusParameters.CoarseSweepDelta,
                diopter2, contrast2);

            autofocusParameters.GenICamController.RegisterNewBufferEvent();

            SetCameraPropertiesAfterAutofocus(autofocusParameters.SetDiopter, bestFocus, autofocusParameters.CoarseSweepDelta,
                autofocusParameters.DiopterStart);

            return new AutofocusResults(new DiopterContrastPoints(lorentz, xRange.ToList()),
                new DiopterContrastPoints(contrastFinal, diopterFinal), new DiopterContrastPoints(contrast2, diopter2),
                bestFocus, new DiopterContrastPoints(contrast1, diopter1));
        }
        /// <summary>
        /// Runs the action. When IsLucidCamera is true and auto exposure is not Continuous, it
        /// reads the frame rate and exposure time first and enables frame-rate control afterwards.
        /// It writes both values back only if neither read returned null.
        /// </summary>
        public void MaintainExposureTime(IGenICamDeviceController genICamController, Action action)
        {
            if (IsLucidCamera(genICamController) && genICamController.GetAutoExposure() !=
                ECameraSettingOption.Continuous)
            {
                var frameRate = genICamController.GetFrameRate();
                var exposureTime = genICamController.GetExposureTime();
                action.Invoke();
                genICamController.SetFrameRateEnabled(true);
                if (frameRate != null && exposureTime != null)
                {
                    genICamController.SetFrameRate((double)frameRate);
                    genICamController.SetExposureTime((double)exposureTime);
                }
            }
            else
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// The coarse stair is loaded for the frame time the camera reaches on the focus area at the
        /// autofocus exposure; the live exposure is put back first, as the sweep restores it at the end.
        /// </summary>
        private AutofocusResults FastAutofocus(AutofocusParameters p)
        {
            var lens = p.LensDriver.GetController();
            var camera = p.GenICamController;
            var liveExposureTime = camera.GetExposureTime();
            var timeFrameAf = _fastAutofocusService.GetCameraTimeFrame(camera, p.ExposureTimeAF, p.PixelWidth, p.PixelHeight,
                p.FocusPointX, p.FocusPointY);
            if (liveExposureTime != null)
                camera.SetExposureTime((double)liveExposureTime);
            // The returned frame count and time ramp go straight to the fast sweep.
            var (frameCount, timeRamp) = _fastAutofocusService.SetAutofocusFirstSweepPreset(lens, p.CoarseSweepDelta,
                p.DiopterStart, p.DiopterEnd, timeFrameAf, p.LensSettleTime, p.FrameConstContinous, p.CoarseSweepTriggerTimeShift);
            return _fastAutofocusService.FastAutoFocus(p.DiopterStart, p.DiopterEnd, p.SetDiopter, p.GetImage, p.LensSettleTime,
                p.CoarseSweepDelta, p.FineSweepDelta, lens, camera, p.FocusPointX, p.FocusPointY, p.PixelWidth, p.PixelHeight,
                p.FrameConstContinous, p.FineSweepConstant, p.CoarseSweepTriggerTimeShift, p.CoarseSweepShiftSteps,
                p.ExposureTimeAF, frameCount, timeRamp, p.SavePath, p.IsCurrent);
        }

        /// <summary>
        /// The focus area is not known before the run, so the stair is timed by the frame rate the
        /// camera reports now; the run loads it again for its area.
        /// </summary>
        public void PresetFastAutoFocus(IGeneralSetupLensDriver lensDriver, IGenICamDeviceController genICamController,
            float exposureTimeAF, float diopterStart, float diopterEnd, int lensSettleTime, float coarseSweepDelta,
            float frameConstContinous, float coarseSweepTriggerTimeShift)
        {
            // Frame time is the reciprocal of the reported rate, e.g. 50 gives 0.02; the preset's
            // returned frame count and ramp are discarded.
            var timeFrameAf = 1.0 / genICamController.GetCameraParameter("CurrentAcquisitionFrameRate");
            _fastAutofocusService.SetAutofocusFirstSweepPreset(lensDriver.GetController(), coarseSweepDelta, diopterStart,
                diopterEnd, timeFrameAf, lensSettleTime, frameConstContinous, coarseSweepTriggerTimeShift);
        }

        /// <summary>
        /// Resets size and offset before applying the new ones; focusPointX and focusPointY go in
        /// as the offset arguments.
        /// </summary>
        private void SetCameraPropertiesBeforeAutofocus(int focusPointX, int focusPointY, int pixelWidth,
            int pixelHeight, IGenICamDeviceController genICamController)
        {
            genICamController.ResetPixelSizeAndOffset();
            genICamController.SetPixelSizeAndOffset(pixelWidth, pixelHeight, focusPointX, focusPointY);
        }

        /// <summary>
        /// Case-sensitive substring test on the vendor name the controller reports.
        /// </summary>
        public bool IsLucidCamera(IGenICamDeviceController genICamController)
        {
            return genICamController.GetVendor().Contains("Lucid");
        }
    }
}
