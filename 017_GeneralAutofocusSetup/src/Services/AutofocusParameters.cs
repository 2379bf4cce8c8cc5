using System;
using GeneralAutofocusSetup.Device;
using GenICamModuleSdk.Device;
using OpenCvSharp.CPlusPlus;

namespace GeneralAutofocusSetup.Services
{
    /// <summary>
    /// Parameters for a GenICam camera with its lens driver. By default the sweep runs from -2 to 3
    /// diopters in 0.4 coarse and 0.04 fine steps.
    /// </summary>
    public class AutofocusParameters : AbstractAutofocusParameters
    {
        public AutofocusParameters(IGenICamDeviceController genICamController, IGeneralSetupLensDriver lensDriver,
            Func<Mat> getImage, int focusPointX,
            int focusPointY,
            int pixelWidth, int pixelHeight, Action<float> setDiopter, int lensSettleTime = 10,
            float diopterStart = -2, float diopterEnd = 3, float fineSweepDelta = 0.04f,
            float coarseSweepDelta = 0.4f, string savePath = null, bool skipImageCropOnCamera = false) : base(getImage,
            focusPointX,
            focusPointY, pixelWidth, pixelHeight, setDiopter, lensSettleTime, diopterStart, diopterEnd, fineSweepDelta,
            coarseSweepDelta, savePath, skipImageCropOnCamera)
        {
            GenICamController = genICamController;
            LensDriver = lensDriver;
        }

        public IGenICamDeviceController GenICamController { get; set; }
        public IGeneralSetupLensDriver LensDriver { get; set; }
    }
}
