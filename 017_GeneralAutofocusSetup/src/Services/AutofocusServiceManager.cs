using GenICamModuleSdk.Device;
using System;
using System.Linq;
using System.Windows.Forms;
using GeneralAutofocusSetup.Utils;
using OpenCvSharp.CPlusPlus;
using OpenCvSharp.Extensions;

namespace GeneralAutofocusSetup.Services
{
    public class AutofocusServiceManager : AbstractAutofocusServiceManager, IAutofocusServiceManager
    {
        /// <summary>
        /// Crops the camera to the focus area while keeping exposure, turns off the buffer event
        /// during the sweeps, then turns it back on before the final lens move.
        /// </summary>
        public AutofocusResults Autofocus(AutofocusParameters autofocusParameters)
        {
            autofocusParameters.LensDriver.InitializeDriver();

            if (autofocusParameters.SavePath != null)
                RemoveOldPictures(autofocusParameters.SavePath);
            if (!autofocusParameters.SkipImageCropOnCamera)
            {
                MaintainExposureTime(autofocusParameters.GenICamController, () =>
                    SetCameraPropertiesBeforeAutofocus(
                        autofocusParameters.FocusPointX,
                        autofocusParameters.FocusPointY, autofocusParameters.PixelWidth, autofocusParameters.PixelHeight,
                        autofocusParameters.GenICamController)
                );
            }

            // Buffer events stay off during the sweeps and are only turned back on after the fit.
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
        /// On Lucid cameras without continuous auto exposure, changing the sensor area can change
        /// frame rate and exposure, so both are read first and restored afterwards. Nothing is
        /// restored if either read returns null.
        /// </summary>
        public void MaintainExposureTime(IGenICamDeviceController genICamController, Action action)
        {
            if (IsLucidCamera(genICamController) && genICamController.GetAutoExposure() !=
                ECameraSettingOption.Continous)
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

        private void SetCameraPropertiesBeforeAutofocus(int focusPointX, int focusPointY, int pixelWidth,
            int pixelHeight, IGenICamDeviceController genICamController)
        {
            // Resets first so the new size and offset are not limited by the previous crop.
            genICamController.ResetPixelSizeAndOffset();
            genICamController.SetPixelSizeAndOffset(pixelWidth, pixelHeight, focusPointX, focusPointY);
        }

        public bool IsLucidCamera(IGenICamDeviceController genICamController)
        {
            return genICamController.GetVendor().Contains("Lucid");
        }
    }
}
