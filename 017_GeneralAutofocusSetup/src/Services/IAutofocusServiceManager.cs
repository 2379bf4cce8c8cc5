/*
 * Autofocus service contract. It fits a four-parameter curve to x/y samples from four starting
 * values and returns four values. It also scores images, runs autofocus, wraps an action with the
 * camera controller, and presets the fast autofocus stair on the lens driver.
 */
using GeneralAutofocusSetup.Device;
using GenICamModuleSdk.Device;
using MathNet.Numerics.Optimization;
using OpenCvSharp;
using PelmeTia;
using System;

namespace GeneralAutofocusSetup.Services
{
  public interface IAutofocusServiceManager
  {
    (double, double, double, double) OptimizeCurveFitExtreme(Double[] xValues, Double[] yValues, double amp1, double cen1, double sigma1, double shift1);
    double Variance(Mat image);
    double Fourier(Mat image);
    /// <summary>
    /// Takes the general AutofocusParameters, not the basic-camera set, but returns the same
    /// AutofocusResults type.
    /// </summary>
    AutofocusResults Autofocus(AutofocusParameters autofocusParameters);
    void MaintainExposureTime(IGenICamDeviceController genICamController, Action action);

    /// <summary>
    /// Loads the coarse stair of the fast autofocus onto the lens driver ahead of a run.
    /// </summary>
    void PresetFastAutoFocus(IGeneralSetupLensDriver lensDriver, IGenICamDeviceController genICamController, float exposureTimeAF,
        float diopterStart, float diopterEnd, int lensSettleTime, float coarseSweepDelta, float frameConstContinous,
        float coarseSweepTriggerTimeShift);
  }
}
