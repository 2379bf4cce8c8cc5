/*
 * Parameter set for the basic-camera autofocus, which adds the lens driver to the shared autofocus
 * parameters.
 */
using GeneralAutofocusSetup.Device;
using OpenCvSharp;
using System;


namespace GeneralAutofocusSetup.Services
{
  public class AutofocusBasicCamParameters : AbstractAutofocusParameters
  {
    public IGeneralSetupLensDriver LensDriver { get; set; }

    /// <summary>
    /// Every argument except the driver goes unchanged to the base, followed by a fixed false. With
    /// the defaults, the sweep spans 5 diopters, from -2 to 3.
    /// </summary>
    public AutofocusBasicCamParameters(IGeneralSetupLensDriver lensDriver, Func<Mat> getImage, int focusPointX, int focusPointY, int pixelWidth, int pixelHeight, Action<float> setDiopter, int lensSettleTime = 10, float diopterStart = -2f, float diopterEnd = 3f, float fineSweepDelta = 0.04f, float coarseSweepDelta = 0.4f, string savePath = null) : base (getImage, focusPointX, focusPointY, pixelWidth, pixelHeight, setDiopter, lensSettleTime, diopterStart, diopterEnd, fineSweepDelta, coarseSweepDelta, savePath, false)
    {
      LensDriver = lensDriver;
    }
  }
}
