/*
 * Autofocus settings for the device-backed manager: the base sweep settings plus the camera
 * controller, the lens driver and the values handed to the fast, hardware-triggered path. The
 * normal path uses the controller for cropping and buffer events, and the lens driver for
 * initialisation.
 */
using System;
using GeneralAutofocusSetup.Device;
using GenICamModuleSdk.Device;
using OpenCvSharp;

namespace GeneralAutofocusSetup.Services
{
    public class AutofocusParameters : AbstractAutofocusParameters
    {
        /// <summary>
        /// diopterEnd defaults to 3 here, so the default coarse sweep covers -2 to 3.
        /// </summary>
        public AutofocusParameters(IGenICamDeviceController genICamController, IGeneralSetupLensDriver lensDriver,
            Func<Mat> getImage, int focusPointX,
            int focusPointY,
            int pixelWidth, int pixelHeight, Action<float> setDiopter, int lensSettleTime = 10,
            float diopterStart = -2, float diopterEnd = 3, float fineSweepDelta = 0.04f,
            float coarseSweepDelta = 0.4f, string savePath = null, bool skipImageCropOnCamera = false,
            bool isFastAutoFocus = false, bool isCurrent = false, float frameConstContinous = 0, float fineSweepConstant = 0,
            float coarseSweepTriggerTimeShift = 0, float coarseSweepShiftSteps = 0, float exposureTimeAF = 0) : base(getImage,
            focusPointX,
            focusPointY, pixelWidth, pixelHeight, setDiopter, lensSettleTime, diopterStart, diopterEnd, fineSweepDelta,
            coarseSweepDelta, savePath, skipImageCropOnCamera)
        {
            GenICamController = genICamController;
            LensDriver = lensDriver;
            IsFastAutoFocus = isFastAutoFocus;
            IsCurrent = isCurrent;
            FrameConstContinous = frameConstContinous;
            FineSweepConstant = fineSweepConstant;
            CoarseSweepTriggerTimeShift = coarseSweepTriggerTimeShift;
            CoarseSweepShiftSteps = coarseSweepShiftSteps;
            ExposureTimeAF = exposureTimeAF;
        }

        public IGenICamDeviceController GenICamController { get; set; }
        public IGeneralSetupLensDriver LensDriver { get; set; }

        /// <summary>
        /// The hardware-triggered sweep on an ICC-4c lens driver; the values below are used by it only.
        /// </summary>
        public bool IsFastAutoFocus { get; set; }
        /// <summary>
        /// Passed as the last argument to the fast sweep.
        /// </summary>
        public bool IsCurrent { get; set; }
        /// <summary>
        /// Used both when loading the coarse stair preset and by the fast sweep, as is
        /// CoarseSweepTriggerTimeShift.
        /// </summary>
        public float FrameConstContinous { get; set; }
        public float FineSweepConstant { get; set; }
        public float CoarseSweepTriggerTimeShift { get; set; }
        public float CoarseSweepShiftSteps { get; set; }
        /// <summary>
        /// Exposure used to compute the focus area's frame time before the fast sweep, and passed
        /// to the sweep.
        /// </summary>
        public float ExposureTimeAF { get; set; }
    }
}
