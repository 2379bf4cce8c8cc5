/*
 * Backs an autofocus widget by holding its bindable display state, forwarding user choices to the
 * view executor and taking state snapshots back from it. The setters for user-facing flags call
 * the matching executor method only when SetProperty reports a change. OnViewExecutorChange copies
 * only the model values that differ into those same properties, so each copied value is also sent
 * back to the executor. PostRegistration loads the saving folder, device capabilities, focal power
 * limits and current limits, and starts each min/max pair a fifth of the span inside its limits.
 * Each min/max pair rejects any value that would leave min not strictly below max.
 */
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GenICamGardasoftSetup.Mvvm.Models;
using GenICamGardasoftSetup.Mvvm.ViewExecutors;
using LiveCharts;
using LiveCharts.Defaults;
using LorsaLix.Dtos;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using GeneralModuleUi.Dto;
using GeneralModuleUi;
using LorsaLix;
using System;
using GenICamGardasoftSetup.Resources;
using System.Windows.Input;
using Prism.Commands;

namespace GenICamGardasoftSetup.Mvvm.ViewModels;

public class AutoFocusWidgetViewModel
    : AbstractWidgetViewModel<
        IAutoFocusWidgetViewExecutor,
        AutoFocusWidgetModel, AutoFocusWidgetViewModel>
{
    private bool _buttonEnabled = false;
    private float _bestFocus = 0;
    private long _miliSecondsElapsed = 0;
    private ImageSource _liveViewImage = null;
    private bool _magLengthIsChecked = false;
    private double _minFocalPower = 0;
    private double _maxFocalPower = 0;
    private int _savingOption = 0;
    private double _minCurrent = 0;
    private double _maxCurrent = 0;
    private bool _isCurrent = false;
    private bool _isIcc4cAvailable = false;
    private int _selectedFullScreenMonitorIndex = 0;
    private double _rotationAngle = 0.0;
    public ICommand SelectSavingFolderCommand { get; }
    public ICommand RotateLeftCommand { get; }
    public ICommand RotateRightCommand { get; }
    /// <summary>
    /// Cache behind UnitTypes, where null means the list has not been fetched yet.
    /// </summary>
    public List<string> _unitTypes = null;
    private bool _isGenICam = false;
    private bool _isMonochrome = false;
    private bool _isDistorted = false;
    private bool _isColorCorrectionEnabled = false;
    private bool _isFastAutoFocusEnabled = false;
    private bool _isColorCorrectionAvailable = false;

    public AutoFocusWidgetViewModel()
    {
        // The rotate commands only ask the executor to rotate, and the angle shown comes from
        // RotationAngle, which is filled from model snapshots in OnViewExecutorChange.
        SelectSavingFolderCommand = new DelegateCommand(SelectSavingFolder);
        RotateLeftCommand = new DelegateCommand(() => ViewExecutorModule.RotateImageLeft());
        RotateRightCommand = new DelegateCommand(() => ViewExecutorModule.RotateImageRight());
    }

    private void SelectSavingFolder()
    {
        // A null result from the executor keeps the previous folder instead of clearing it.
        string selectFolder = ViewExecutorModule.SelectSavingFolder();
        SavingFolder = selectFolder ?? SavingFolder;
    }

    /// <summary>
    /// Starts as the user's desktop until PostRegistration replaces it with the path the executor
    /// loads.
    /// </summary>
    private string _savingFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

    public string SavingFolder
    {
        get => _savingFolder;
        set => SetProperty(ref _savingFolder, value);
    }

    public bool IsMonochrome
    {
        get => _isMonochrome;
        set
        {
            // The executor is told only when the value actually changes, and that also happens
            // when OnViewExecutorChange copies a new model value in.
            if (SetProperty(ref _isMonochrome, value))
            {
                ViewExecutorModule.SetMonochrome(value);
            }
        }
    }

    public bool IsDistorted
    {
        get => _isDistorted;
        set
        {
            if (SetProperty(ref _isDistorted, value))
            {
                ViewExecutorModule.SetDistortion(value);
            }
        }
    }

    public bool IsColorCorrectionEnabled
    {
        get => _isColorCorrectionEnabled;
        set
        {
            if (SetProperty(ref _isColorCorrectionEnabled, value))
            {
                ViewExecutorModule.SetColorCorrection(value);
            }
        }
    }

    public bool IsFastAutoFocusEnabled
    {
        get => _isFastAutoFocusEnabled;
        set
        {
            if (SetProperty(ref _isFastAutoFocusEnabled, value))
            {
                ViewExecutorModule.SetFastAutoFocus(value);
            }
        }
    }

    public int SavingOption
    {
        get => _savingOption;
        set => SetProperty(ref _savingOption, value);
    }
    /// <summary>
    /// Any non-zero option enables saving, and 0 means off.
    /// </summary>
    public bool SavingEnabled => _savingOption != 0;

    private List<int> _focusPortionOptions = [10, 5, 3, 2, 1];

    public List<int> FocusPortionOptions
    {
        get => _focusPortionOptions;
        set => SetProperty(ref _focusPortionOptions, value);
    }
    public ImageSource LiveViewImage
    {
        get => _liveViewImage;
        set => SetProperty(ref _liveViewImage, value);
    }

    public double RotationAngle
    {
        get => _rotationAngle;
        set => SetProperty(ref _rotationAngle, value);
    }

    private ObservableCollection<string> _fullScreenMonitorOptions = new ObservableCollection<string>();

    public ObservableCollection<string> FullScreenMonitorOptions
    {
        get => _fullScreenMonitorOptions;
        set => SetProperty(ref _fullScreenMonitorOptions, value);
    }

    public int SelectedFullScreenMonitorIndex
    {
        get => _selectedFullScreenMonitorIndex;
        set
        {
            // PostRegistration writes the backing field directly so the executor's own index is
            // not sent back through this call.
            if (SetProperty(ref _selectedFullScreenMonitorIndex, value))
            {
                ViewExecutorModule.SetSelectedFullScreenMonitorIndex(value);
            }
        }
    }

    /// <summary>
    /// These collections are created once and refilled in place by OnViewExecutorChange, so chart
    /// series bound to them keep the same instance.
    /// </summary>
    private ChartValues<ObservablePoint> _plotPoints = [];
    private ChartValues<ObservablePoint> _realPlotValues = [];
    private ChartValues<ObservablePoint> _fineSweepPlotValues = [];

    public ChartValues<ObservablePoint> PlotPoints
    {
        get => _plotPoints;
        set => SetProperty(ref _plotPoints, value);
    }
    public ChartValues<ObservablePoint> RealPlotValues
    {
        get => _realPlotValues;
        set => SetProperty(ref _realPlotValues, value);
    }
    public ChartValues<ObservablePoint> FineSweepPlotValues
    {
        get => _fineSweepPlotValues;
        set => SetProperty(ref _fineSweepPlotValues, value);
    }

    public bool MagLengthIsChecked
    {
        get => _magLengthIsChecked;
        set
        {
            // Unlike the other flags, this notifies the executor on every assignment, even when
            // the value is unchanged.
            SetProperty(ref _magLengthIsChecked, value);
            ViewExecutorModule.MagLengthIsCheckedChanged(_magLengthIsChecked);
        }
    }

    /// <summary>
    /// Forwards every sweep parameter to the executor unchanged, with no checking at this level.
    /// </summary>
    public void StartAutoFocus(int focusPointX, int focusPointY, int pixelWidth, int pixelHeight, int settleTime, float minFocalPower, float maxFocalPower, float fineSweepDelta, float coarseSweepDelta, string savePath, EAutofocusSavingOptions savingOption, float frameConstContinous, float fineSweepConstant, float coarseSweepTriggerTimeShift, float coarseSweepShiftSteps, float exposureTimeAF)
    {
        ViewExecutorModule.StartAutofocus(focusPointX, focusPointY, pixelWidth, pixelHeight, settleTime, minFocalPower, maxFocalPower, fineSweepDelta, coarseSweepDelta, savePath, savingOption, frameConstContinous, fineSweepConstant, coarseSweepTriggerTimeShift, coarseSweepShiftSteps, exposureTimeAF);
    }
    /// <summary>
    /// Forwards the fast-autofocus preset values unchanged to the executor.
    /// </summary>
    public void PresetFastAutoFocus(float exposureTimeAF, float diopterStart, float diopterEnd, int lensSettleTime, float coarseSweepDelta, float frameConstContinous, float coarseSweepTriggerTimeShift)
    {
        ViewExecutorModule.PresetFastAutoFocus(exposureTimeAF, diopterStart, diopterEnd, lensSettleTime, coarseSweepDelta, frameConstContinous, coarseSweepTriggerTimeShift);
    }

    /// <summary>
    /// The incoming text is normalised by ConvertRangeValue and kept only if it is strictly below
    /// the current maximum; otherwise the assignment is dropped without notice. With a maximum of
    /// 2.5, "1.23456" becomes 1.235 and is kept, while "3" is ignored.
    /// </summary>
    public string RangeMin
    {
        get => _rangeMin.Representation;
        set
        {
            var correctValues = ConvertRangeValue(value);

            if (_rangeMax.Value > Convert.ToSingle(correctValues))
            {
                SetProperty(ref _rangeMin, correctValues);
            }
        }
    }

    public string RangeMinState
    {
        get => _rangeMin.Representation;
        set
        {
            // The assigned value is ignored; the lambda reapplies the current text through
            // RangeMin, so text entered via RangeMinText gets rounded and checked against the
            // maximum when SetPropertyIfStable invokes it.
            SetPropertyIfStable(_rangeMin, () => RangeMin = _rangeMin.Representation);
        }
    }

    public string RangeMinText
    {
        get => _rangeMin.Representation;
        set
        {
            // Stores the text without rounding and without the min-below-max check, and
            // RangeMinState is what applies those.
            SetProperty(ref _rangeMin, value);
        }
    }

    private FloatDataModel _rangeMin = new(0);

    public string RangeMax
    {
        get => _rangeMax.Representation;
        set
        {
            // Mirrors RangeMin: the value is kept only if it is strictly above the current
            // minimum.
            var correctValues = ConvertRangeValue(value);

            if (_rangeMin.Value < Convert.ToSingle(correctValues))
            {
                SetProperty(ref _rangeMax, correctValues);
            }
        }
    }
    private static string ConvertRangeValue(string value)
    {
        value = Math.Round(Convert.ToDouble(value), 3).ToString(System.Globalization.CultureInfo.CurrentCulture);
        string representation = GeneralModuleUiConstants.DoubleStringToFloatString(value);
        return representation;
    }

    public string RangeMaxState
    {
        get => _rangeMax.Representation;
        set
        {
            SetPropertyIfStable(_rangeMax, () => RangeMax = _rangeMax.Representation);
        }
    }

    public string RangeMaxText
    {
        get => _rangeMax.Representation;
        set
        {
            SetProperty(ref _rangeMax, value);
        }
    }
    private FloatDataModel _rangeMax = new(0);

    public override void OnViewExecutorChange(AutoFocusWidgetModel model)
    {
        // A null snapshot leaves every property as it is.
        if (model is null)
        {
            return;
        }

        // Only trigger UI change when it was necessary
        if (!IsMonochrome.Equals(model.IsMonochrome))
        {
            IsMonochrome = model.IsMonochrome;
        }

        if (!IsDistorted.Equals(model.IsDistorted))
        {
            IsDistorted = model.IsDistorted;
        }

        if (!IsFastAutoFocusEnabled.Equals(model.IsFastAutoFocusEnabled))
        {
            IsFastAutoFocusEnabled = model.IsFastAutoFocusEnabled;
        }

        if (!IsColorCorrectionEnabled.Equals(model.IsColorCorrectionEnabled))
        {
            IsColorCorrectionEnabled = model.IsColorCorrectionEnabled;
        }

        if (!IsColorCorrectionAvailable.Equals(model.IsColorCorrectionAvailable))
        {
            IsColorCorrectionAvailable = model.IsColorCorrectionAvailable;
        }

        if (!ButtonEnabled.Equals(model.ButtonEnabled))
        {
            ButtonEnabled = model.ButtonEnabled;
        }

        // BestFocus uses a 0.0001 tolerance, so float noise below that does not refresh the view.
        if (!LorsaLixConstants.FloatEquals(BestFocus, model.BestFocus, 0.0001))
        {
            BestFocus = model.BestFocus;
        }

        if (!MiliSecondsElapsed.Equals(model.TimeNeededMiliseconds))
        {
            MiliSecondsElapsed = model.TimeNeededMiliseconds;
        }

        // Plots are replaced only when the model sets UpdatePlots, and a null series leaves its
        // existing points in place.
        if (model.PlotPoints is not null && model.UpdatePlots)
        {
            PlotPoints.Clear();
            PlotPoints.AddRange(model.PlotPoints);
        }
        if (model.RealPlotValues is not null && model.UpdatePlots)
        {
            RealPlotValues.Clear();
            RealPlotValues.AddRange(model.RealPlotValues);
        }
        if (model.FineSweepPlotValues is not null && model.UpdatePlots)
        {
            FineSweepPlotValues.Clear();
            FineSweepPlotValues.AddRange(model.FineSweepPlotValues);
        }
        // Only frozen images are taken, since a frozen WPF Freezable can be read on the UI thread
        // even when it was built elsewhere, and the reference check skips reassigning the same
        // frame.
        if (model.LiveViewImage is not null && model.LiveViewImage.IsFrozen && LiveViewImage != model.LiveViewImage)
        {
            LiveViewImage = model.LiveViewImage;
        }

        if (!RotationAngle.Equals(model.RotationAngle))
        {
            RotationAngle = model.RotationAngle;
        }

        if (!MagLengthIsChecked.Equals(model.MagLengthIsChecked))
        {
            MagLengthIsChecked = model.MagLengthIsChecked;
        }

        // The model asks for the current limits to be reloaded, and UpdateCurrentRange clears that
        // request afterwards.
        if (model.UpdateCurrentRange)
        {
            UpdateCurrentRange();
        }
    }

    public bool IsColorCorrectionAvailable
    {
        get => _isColorCorrectionAvailable;
        set => SetProperty(ref _isColorCorrectionAvailable, value);
    }

    private void UpdateCurrentRange()
    {
        SetCurrentRange();
        // Resets the executor's request flag once the range has been reloaded.
        ViewExecutorModule.SetUpdateCurrentRange(false);
    }

    public double MinFocalPower
    {
        get => _minFocalPower;
        set => SetProperty(ref _minFocalPower, value);
    }
    public double MaxFocalPower
    {
        get => _maxFocalPower;
        set => SetProperty(ref _maxFocalPower, value);
    }

    public long MiliSecondsElapsed
    {
        get => _miliSecondsElapsed;
        set => SetProperty(ref _miliSecondsElapsed, value);
    }
    public float BestFocus
    {
        get => _bestFocus;
        set => SetProperty(ref _bestFocus, value);
    }

    public bool ButtonEnabled
    {
        get => _buttonEnabled;
        set => SetProperty(ref _buttonEnabled, value);
    }
    public bool IsCurrent
    {
        get => _isCurrent;
        set => SetProperty(ref _isCurrent, value);
    }
    public List<string> UnitTypes
    {
        // Fetched on first read; if the executor returns null, the next read asks again.
        get => _unitTypes ??= ViewExecutorModule.CheckConnectedDeviceType();
        set => SetProperty(ref _unitTypes, value);
    }

    public override void PostRegistration()
    {
        // SavingOption is set to 1 only when a folder was loaded and the controller reports ICC4C
        // support.
        SavingFolder = ViewExecutorModule.LoadPathFromFile();
        ViewExecutorModule.SetPixelSizeLimits();
        IsIcc4cAvailable = ViewExecutorModule.IsIcc4cController();

        if (!string.IsNullOrEmpty(SavingFolder) && IsIcc4cAvailable)
        {
            SavingOption = 1;
        }

        (float fMin, float fMax) = ViewExecutorModule.SetRangeValues();
        MaxFocalPower = fMax;
        MinFocalPower = fMin;
        FullScreenMonitorOptions = new ObservableCollection<string>(ViewExecutorModule.GetAvailableFullScreenMonitors());
        // Written to the field and announced by hand so the setter does not push the executor's
        // own value back to it.
        _selectedFullScreenMonitorIndex = ViewExecutorModule.GetSelectedFullScreenMonitorIndex();
        RaisePropertyChanged("SelectedFullScreenMonitorIndex");
        // Each limit is moved in by a fifth of the span: fMin 0 and fMax 10 give a difference of
        // 2, so RangeMax is 8 and RangeMin is 2. RangeMax is set first because each setter checks
        // against the other bound, and both bounds start from 0, so a maximum at or below 0 is
        // rejected on the first call.
        var difference = (fMax - fMin) / 5;
        RangeMax = (fMax - difference).ToString(System.Globalization.CultureInfo.CurrentCulture);
        RangeMin = (fMin + difference).ToString(System.Globalization.CultureInfo.CurrentCulture);
        IsGenICam = ViewExecutorModule.IsGenICam();
        SetCurrentRange();
    }

    public bool IsGenICam
    {
        get => _isGenICam;
        set => SetProperty(ref _isGenICam, value);
    }

    /// <summary>
    /// Applies the same one-fifth inset to the current limits, so min 0 and max 250 give
    /// RangeMaxCurrent 200 and RangeMinCurrent 50. On a repeated call the new maximum is checked
    /// against the previous minimum.
    /// </summary>
    private void SetCurrentRange()
    {
        (float minCurrent, float maxCurrent) = ViewExecutorModule.GetCurrentRangeValues();
        MaxCurrent = maxCurrent;
        MinCurrent = minCurrent;
        var difference = (maxCurrent - minCurrent) / 5;
        RangeMaxCurrent = (maxCurrent - difference).ToString(System.Globalization.CultureInfo.CurrentCulture);
        RangeMinCurrent = (minCurrent + difference).ToString(System.Globalization.CultureInfo.CurrentCulture);
    }

    public bool IsIcc4cAvailable
    {
        get => _isIcc4cAvailable;
        set => SetProperty(ref _isIcc4cAvailable, value);
    }

    /// <summary>
    /// The close and reopen hooks only notify the executor and reset no state in this view model.
    /// </summary>
    public override void PostCloseWidget()
    {
        ViewExecutorModule.WidgetClose();
    }

    public override void PostReopenWidget()
    {
        ViewExecutorModule.WidgetReopen();
    }

    /// <summary>
    /// Both calculations run in the executor, and this class only passes the arguments through.
    /// </summary>
    public double CalculateLengthOfObject(double pixelX, double pixelY, double mag)
    {
        return ViewExecutorModule.CalculateLengthOfObject(pixelX, pixelY, mag);
    }

    public double CalculateMag(double pixelX, double pixelY, double length)
    {
        return ViewExecutorModule.CalculateMag(pixelX, pixelY, length);
    }

    public void InvalidLengthInput()
    {
        ViewExecutorModule.InvalidLengthInput();
    }

    public void InvalidMagInput()
    {
        ViewExecutorModule.InvalidMagInput();
    }

    public void ShowNotification(string text, ENotificationType notificationType)
    {
        ViewExecutorModule.ShowNotificationFromViewModel(text, notificationType);
    }
    public void ResetPixelSize()
    {
        ViewExecutorModule.ResetPixelSize();
    }

    /// <summary>
    /// Starts as the Current label, so the first read of SelectedUnitType turns IsCurrent on.
    /// </summary>
    private string _selectedUnitType = Localization.Current;

    public string SelectedUnitType
    {
        get
        {
            // This getter has side effects: every read reports IsCurrent to the executor, first
            // turning IsCurrent on if the Current label is selected but the flag is off.
            if (_selectedUnitType == Localization.Current && !_isCurrent)
            {
                IsCurrent = true;
            }
            ViewExecutorModule.SetIsCurrent(IsCurrent);
            return _selectedUnitType;

        }
        set
        {
            if (SetProperty(ref _selectedUnitType, value))
            {
                // IsCurrent is true only for the Current label, and any other unit clears it.
                IsCurrent = value == Localization.Current;
                ViewExecutorModule.SetIsCurrent(IsCurrent);
            }
        }
    }

    public double MinCurrent
    {
        get => _minCurrent;
        set => SetProperty(ref _minCurrent, value);
    }

    public double MaxCurrent
    {
        get => _maxCurrent;
        set => SetProperty(ref _maxCurrent, value);
    }

    public string RangeMinCurrent
    {
        get => _rangeMinCurrent.Representation;
        set
        {
            // Uses the same rounding and the same strict min-below-max rule as RangeMin, applied
            // to the current range.
            var correctValues = ConvertRangeValue(value);

            if (_rangeMaxCurrent.Value > Convert.ToSingle(correctValues))
            {
                SetProperty(ref _rangeMinCurrent, correctValues);
            }
        }
    }

    public string RangeMinCurrentState
    {
        get => _rangeMinCurrent.Representation;
        set
        {
            // As with RangeMinState, the assigned value is ignored and the current text is
            // reapplied through the checked setter.
            SetPropertyIfStable(_rangeMinCurrent, () => RangeMinCurrent = _rangeMinCurrent.Representation);
        }
    }

    public string RangeMinCurrentText
    {
        get => _rangeMinCurrent.Representation;
        set
        {
            // Stores the text without rounding or checking, like RangeMinText.
            SetProperty(ref _rangeMinCurrent, value);
        }
    }

    private FloatDataModel _rangeMinCurrent = new(0);

    public string RangeMaxCurrent
    {
        get => _rangeMaxCurrent.Representation;
        set
        {
            var correctValues = ConvertRangeValue(value);

            // The value is kept only if it is strictly above RangeMinCurrent.
            if (_rangeMinCurrent.Value < Convert.ToSingle(correctValues))
            {
                SetProperty(ref _rangeMaxCurrent, correctValues);
            }
        }
    }

    public string RangeMaxCurrentState
    {
        get => _rangeMaxCurrent.Representation;
        set
        {
            SetPropertyIfStable(_rangeMaxCurrent, () => RangeMaxCurrent = _rangeMaxCurrent.Representation);
        }
    }

    public string RangeMaxCurrentText
    {
        get => _rangeMaxCurrent.Representation;
        set
        {
            SetProperty(ref _rangeMaxCurrent, value);
        }
    }
    private FloatDataModel _rangeMaxCurrent = new(0);

    public bool SkipImageCropOnCamera()
    {
        return ViewExecutorModule.SkipImageCropOnCamera();
    }

    public bool CropImageInCamera
    {
        get => _cropImageInCamera;
        set
        {
            if (SetProperty(ref _cropImageInCamera, value))
            {
                // The executor stores the opposite sense, so turning in-camera cropping on sets
                // its skip flag to false.
                ViewExecutorModule.SetSkipImageCropOnCamera(!_cropImageInCamera);
            }
        }
    }

    /// <summary>
    /// The default of true is not sent to the executor, which hears about this setting only when
    /// the value changes.
    /// </summary>
    private bool _cropImageInCamera = true;
}
