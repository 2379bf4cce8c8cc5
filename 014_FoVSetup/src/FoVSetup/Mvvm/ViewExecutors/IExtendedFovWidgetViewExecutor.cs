/*
 * Declares the operations the extended FoV widget view calls on its executor. These cover opening,
 * reopening and closing the widget, focal power and exposure limits, writing single parameters to
 * devices, autofocus and its settings, moving the mirror to a clicked pixel, white balance, moving
 * rectangles, and choosing a full-screen monitor.
 */
using System.Threading.Tasks;
using FoVSetup.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FoVSetup.Mvvm.ViewExecutors;

public interface IExtendedFovWidgetViewExecutor : IWidgetViewExecutor<ExtendedFovWidgetModel>
{
    void WidgetOpen();
    void WidgetReopen();
    void WidgetClose();

    (float focalPowerMinimum, float focalPowerMaximum) GetFocalPowerMinimumMaximum();

    /// <summary>
    /// position picks the image, and the EFoVParameters argument picks which of its values is
    /// written.
    /// </summary>
    Task ChangeValueInDeviceAsync(int position, EFoVParameters angleY, float value, bool valid);
    void SetTimePerImage(float value);
    void ToggleSettings(bool open);

    public float GetExposureTimeMin();
    public float GetExposureTimeMax();
    public float GetExposureTime();
    public void SetExposureTimeEnabled(int image, bool enabled);


    void ResetPixelSize();
    void MoveMirrorToClickedPosition(int pixelX, int pixelY, int pixelWidth, int pixelHeight, int imageQuadrant);

    /// <summary>
    /// Starts Autofocus
    /// </summary>
    float StartAutofocus(int selectedImage, float currentFocalPower, int pixelX, int pixelY, int pixelWidth, int pixelHeight, int lensSettleTime = 0,
        float focalPowerMin = 0, float focalPowerMax = 0, float fineSweepDelta = 0, float coarseSweepDelta = 0, int autofocusExposureTime = 0);
    
    /// <summary>
    /// Takes doubles for the range and delta values that StartAutofocus takes as floats.
    /// </summary>
    void SetAutofocusParameters(bool isClickAutofocusEnabled, int lensSettleTime, double autofocusFocalPowerRangeMin,
        double autofocusFocalPowerRangeMax, double fineSweepDelta, double coarseSweepDelta,
        int autofocusExposureTime);
void SetMirrorSettleTime(int mirrorSettleTime);
    void ExecuteAutomaticWhiteBalance();


    void ChangeRectangleCoordinates(double marginLeft, double marginTop, int image);

    /// <summary>
    /// The returned list is read-only to callers.
    /// </summary>
    System.Collections.Generic.IReadOnlyList<string> GetAvailableFullScreenMonitors();
    int GetSelectedFullScreenMonitorIndex();
    void SetSelectedFullScreenMonitorIndex(int monitorIndex);
}

/// <summary>
/// Names the value a ChangeValueInDeviceAsync call writes. Each member corresponds to a FovImage
/// property of similar name.
/// </summary>
public enum EFoVParameters
{
    AngleX,
    AngleY,
    Rotation,
    FocalPower,
    ExposureTime
}
