/*
 * Operations the autofocus widget's view model calls on its executor. They cover range values,
 * starting and presetting autofocus, magnification and length conversion, pixel size limits,
 * camera type checks, image options, full-screen monitor choice and rotation.
 */
using System.Collections.Generic;
using GenICamGardasoftSetup.Mvvm.Models;
using GenICamGardasoftSetup.Mvvm.ViewModels;
using GenICamGardasoftSetup.Module;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using LorsaLix.Dtos;

namespace GenICamGardasoftSetup.Mvvm.ViewExecutors;

public interface IAutoFocusWidgetViewExecutor : IWidgetViewExecutor<AutoFocusWidgetModel>
{
    (float lowerBound, float upperBound) SetRangeValues();
    void WidgetClose();
    void WidgetReopen();

    /// <summary>
    /// Starts an autofocus run on a pixel region around a focus point. It takes a focal power
    /// range, coarse and fine sweep settings, timing constants, an exposure time, and a save path
    /// with its saving option.
    /// </summary>
    void StartAutofocus(int focusPointX, int focusPointY, int pixelWidth, int pixelHeight, int settleTime, float minFocalPower,
        float maxFocalPower, float fineSweepDelta, float coarseSweepDelta, string savePath, EAutofocusSavingOptions eAutofocusSavingOptions, 
        float frameConstContinous, float fineSweepConstant, float coarseSweepTriggerTimeShift, float coarseSweepShiftSteps, float exposureTimeAF);

    void PresetFastAutoFocus(float exposureTimeAF, float diopterStart, float diopterEnd, int lensSettleTime, float coarseSweepDelta, float frameConstContinous, float coarseSweepTriggerTimeShift);

    void MagLengthIsCheckedChanged(bool value);

    /// <summary>
    /// Takes a magnification and returns a length. CalculateMag does the reverse, taking a length
    /// and returning a magnification for the same pixel extents.
    /// </summary>
    double CalculateLengthOfObject(double pixelX, double pixelY, double mag);

    double CalculateMag(double pixelX, double pixelY, double length);

    void InvalidLengthInput();

    void InvalidMagInput();

    void ShowNotificationFromViewModel(string text, ENotificationType notificationType);

    void ResetPixelSize();
    
    string SelectSavingFolder();

    void SetPixelSizeLimits();

    (float lowerBound, float upperBound) GetCurrentRangeValues();

    bool IsIcc4cController();

    void SetIsCurrent(bool isCurrent);

    void SetUpdateCurrentRange(bool value);

    string LoadPathFromFile();

    bool SkipImageCropOnCamera();

    void SetSkipImageCropOnCamera(bool value);

    bool IsGenICam();

    void SetMonochrome(bool value);

    void SetDistortion(bool value);

    void SetColorCorrection(bool value);

    void SetFastAutoFocus(bool value);
    
    List<string> CheckConnectedDeviceType();
    
    IReadOnlyList<string> GetAvailableFullScreenMonitors();

    /// <summary>
    /// Index into the list that GetAvailableFullScreenMonitors returns.
    /// </summary>
    int GetSelectedFullScreenMonitorIndex();

    void SetSelectedFullScreenMonitorIndex(int monitorIndex);

    void RotateImageLeft();

    void RotateImageRight();
}
