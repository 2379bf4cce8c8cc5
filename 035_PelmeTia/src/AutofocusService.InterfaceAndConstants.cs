/*
 * Declares the autofocus service contract and shared constants. Every method in the interface
 * takes its lens and camera access as arguments: either delegates that set a diopter value and
 * grab an image, or controller objects for the lens driver and camera. The constants give a fixed
 * sample of paired diopter and contrast values plus a threshold, for use as example data when
 * initializing a curve fit.
 */
using MathNet.Numerics;
using MathNet.Numerics.Optimization;
using OpenCvSharp;
using System.Collections.Concurrent;
using ICC4cPwmSdk.Device;
using GenICamModuleSdk.Device;

namespace PelmeTia;

public interface IAutofocusService
{
    /// <summary>
    /// The lens and camera are reached only through setDiopter and getImage, and savePath may be
    /// omitted, in which case it is null.
    /// </summary>
    AutofocusResults Autofocus(float diopterStart, float diopterEnd, Action<float> setDiopter, Func<Mat> getImage,
                               int lensSettleTime, float coarseSweepDelta, float fineSweepDelta,
                               string savePath = null);
    (double, double, double, double) OptimizeCurveFit(double[] xValues, double[] yValues, double amp1, double cen1, double sigma1, double shift1);
    double Variance(Mat image);
    double Fourier(Mat image);
    /// <summary>
    /// Takes diopter and image pairs and returns a single float diopter.
    /// </summary>
    float BestFocus(List<(double Diopter, Mat Image)> imagesWithDiopters);
    /// <summary>
    /// Compared with Autofocus, this overload also takes the device controllers directly, along
    /// with a camera region, timing constants and a frame count. Both savePath and isCurrent are
    /// optional.
    /// </summary>
    AutofocusResults FastAutoFocus(float diopterStart, float diopterEnd, Action<float> setDiopter, Func<Mat> getImage,
                               int lensSettleTime, float coarseSweepDelta, float fineSweepDelta,
                               IIcc4CPwmDeviceController controller, IGenICamDeviceController camera,
                               int focusPointX, int focusPointY, int width, int height,
                               float frameConstContinous, float fineSweepConstant,
                               float coarseSweepTriggerTimeShift, float coarseSweepShiftSteps,
                               float exposureTimeAF, int frameCount, float timeRamp,
                               string savePath = null, bool isCurrent = false);
    /// <summary>
    /// Takes the exposure time and the camera region, the same width, height and focus point as
    /// FastAutoFocus, and returns a double.
    /// </summary>
    double GetCameraTimeFrame(IGenICamDeviceController camera, float exposureTimeAF, int width, int height,
                              int focusPointX, int focusPointY);
    (int coarseSweepLength, float opticalPowerWorkingRange) SetAutofocusFirstSweepPreset(IIcc4CPwmDeviceController controller,
                                                                                         double coarseSweepStep,
                                                                                         double coarseSweepStart,
                                                                                         double coarseSweepEnd, double timeFrameAf, float lensSettleTime, 
                                                                                         float frameConstantContinous, float coarseSweepTriggerTimeShift);
}

public static class AutofocusConstants
{
    public static class FitInitialization
    {
        public const double ThresholdExample = 46.68192875282829;

        /// <summary>
        /// The list holds 32 values and pairs index for index with ContrastExample. Outer points
        /// step by 0.4 and middle points step by 0.04. The value -1.8639997243881226 appears twice,
        /// at indices 3 and 4.
        /// </summary>
        public static readonly List<double> DiopterExample = new List<double>()
        {
            -3.063999891281128,-2.6639997959136963,-2.2639997005462646,-1.8639997243881226,
            -1.8639997243881226,-1.8239997625350952,-1.7839998006820679,-1.7439998388290405,-1.7039998769760132,
            -1.6639999151229858,-1.6239999532699585,-1.5839999914169312,-1.5440000295639038,-1.5040000677108765,
            -1.4640001058578491,-1.4240001440048218,-1.3840001821517944,-1.344000220298767,-1.3040002584457397,
            -1.2640002965927124,-1.224000334739685,-1.1840003728866577,-0.6639997959136963,-0.2639997899532318,
            0.13600021600723267,0.5360002517700195,0.9360002279281616,1.3360002040863037,1.7360001802444458,
            2.136000156402588,2.5360002517700195,2.936000347137451
        }; // diopter real

        /// <summary>
        /// Each entry is the contrast at the same index in DiopterExample. The peak,
        /// 309.10127419883736, is at index 11, which pairs with a diopter of about -1.584.
        /// </summary>
        public static readonly List<double> ContrastExample = new List<double>()
        {
            54.990381135425054, 65.60599901160678, 73.58356534390836, 135.3115847233824, 93.13253091593046, 165.18220402724035,
            192.86459571245555, 225.06103181916313, 253.5509208372799, 279.87325214046484, 306.80078777353106, 309.10127419883736,
            296.7177649599314, 266.1471246899785, 228.81913105320285, 191.1399131201409, 158.2639520740509, 131.75850058955115,
            114.86141258977555, 101.47221332678924, 92.9248175296268, 86.9528863192249, 68.52924036805695, 56.2139490808023,
            48.98363405949361, 45.64079942245741, 44.412038709537406, 43.096954226944895, 41.7863513562486, 39.69435136782157,
            39.04384167413454, 39.41812726278563
        };
    }
}

public static class FastAutoFocusConstants
{
    /// <summary>
    /// The value 0.05f is a fraction, so it equals 5 percent.
    /// </summary>
    public const float TriggerDutyCycle = 0.05f;
}
