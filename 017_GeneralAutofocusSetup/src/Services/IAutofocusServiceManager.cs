using GenICamModuleSdk.Device;
using GenICamModuleSdk.Utils.SettingsForDevice;
using MathNet.Numerics.Optimization;
using OpenCvSharp.CPlusPlus;
using System;

namespace GeneralAutofocusSetup.Services
{
  /// <summary>
  /// OptimizeCurveFitExtreme takes four starting guesses and returns four fitted values in a tuple.
  /// </summary>
  public interface IAutofocusServiceManager
  {
    (double, double, double, double) OptimizeCurveFitExtreme(Double[] xValues, Double[] yValues, double amp1, double cen1, double sigma1, double shift1);
    double Variance(Mat image);
    double Fourier(Mat image);
    AutofocusResults Autofocus(AutofocusParameters autofocusParameters);
    void MaintainExposureTime(IGenICamDeviceController genICamController, Action action);
  }
}
