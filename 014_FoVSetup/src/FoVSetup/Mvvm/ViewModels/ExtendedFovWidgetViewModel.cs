using FoVSetup.Mvvm.Models;
using FoVSetup.Mvvm.ViewExecutors;
using GeneralModuleUi;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Resources;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;

namespace FoVSetup.Mvvm.ViewModels;

/// <summary>
/// View model for the extended FoV widget.
/// </summary>
public class ExtendedFovWidgetViewModel : AbstractWidgetRealTimeSliderViewModel<IExtendedFovWidgetViewExecutor, ExtendedFovWidgetModel, ExtendedFovWidgetViewModel>
{
    /// <summary>
    /// Each tile index 0 to 3 names the same tile across every per-tile field, command, rule and
    /// view executor call in this class.
    /// </summary>
    private ImageSource? _wideLiveViewImage;
    private ImageSource? _liveViewImage0;
    private ImageSource? _liveViewImage1;
    private ImageSource? _liveViewImage2;
    private ImageSource? _liveViewImage3;
    private float _focalPowerMinimum;
    private float _focalPowerMaximum;
    private bool _settingsOpen;
    private float _exposureTimeMinimum;
    private float _exposureTimeMaximum;
    private bool _exposureTime0Enabled;
    private bool _exposureTime1Enabled;
    private bool _exposureTime2Enabled;
    private bool _exposureTime3Enabled;
    private bool _isAutofocusRunning;
    private bool _isClickAutofocusEnabled;
    private bool _isWhiteBalanceAutoEnabled;
    private bool _autofocus0Enabled;
    private bool _autofocus1Enabled;
    private bool _autofocus2Enabled;
    private bool _autofocus3Enabled;
    private int _selectedFullScreenMonitorIndex;

    // Wide image FoV rectangle coordinates
    private double _wideRect0Left, _wideRect0Top, _wideRect0Width, _wideRect0Height;
    private double _wideRect1Left, _wideRect1Top, _wideRect1Width, _wideRect1Height;
    private double _wideRect2Left, _wideRect2Top, _wideRect2Width, _wideRect2Height;
    private double _wideRect3Left, _wideRect3Top, _wideRect3Width, _wideRect3Height;
    private double _wideImagePixelWidth;
    private double _wideImagePixelHeight;

    /// <summary>
    /// The default focal powers -0.5, 0, 0.5 and 1 start each tile at a different focus.
    /// </summary>
    private FloatDataModel _focalPower0 = new(-0.5f);
    private FloatDataModel _focalPower1 = new(0f);
    private FloatDataModel _focalPower2 = new(0.5f);
    private FloatDataModel _focalPower3 = new(1f);
    /// <summary>
    /// The default angles place tile 0 at (X -0.25, Y 0.25), tile 1 at (0.25, 0.25), tile 2 at
    /// (-0.25, -0.25) and tile 3 at (0.25, -0.25). All lie inside the -1..1 range that
    /// PostRegistration checks.
    /// </summary>
    private FloatDataModel _angleY0 = new(0.25f);
    private FloatDataModel _angleX0 = new(-0.25f);
    private FloatDataModel _angleY1 = new(0.25f);
    private FloatDataModel _angleX1 = new(0.25f);
    private FloatDataModel _angleY2 = new(-0.25f);
    private FloatDataModel _angleX2 = new(-0.25f);
    private FloatDataModel _angleY3 = new(-0.25f);
    private FloatDataModel _angleX3 = new(0.25f);
    private FloatDataModel _rotation0 = new(0f);
    private FloatDataModel _rotation1 = new(0f);
    private FloatDataModel _rotation2 = new(0f);
    private FloatDataModel _rotation3 = new(0f);
    /// <summary>
    /// The time per image goes to the device only from CloseSettings, never on edit.
    /// </summary>
    private FloatDataModel _timePerImage = new(2000f);
    private FloatDataModel _exposureTime0 = new(0f);
    private FloatDataModel _exposureTime1 = new(0f);
    private FloatDataModel _exposureTime2 = new(0f);
    private FloatDataModel _exposureTime3 = new(0f);
    /// <summary>
    /// The mirror settle time is held as an int and exposed as text through MirrorSettleTime. It
    /// reaches the device only from CloseSettings.
    /// </summary>
    private int _mirrorSettleTime = 150;
    private int _lensSettleTime = 10;
    private int _autofocusExposureTime = 200000;
    private float _autofocusFocalPowerRangeMin = -1.0f;
    private float _autofocusFocalPowerRangeMax = 3.0f;
    private float _fineSweepDelta = 0.1f;
    private float _coarseSweepDelta = 0.5f;
    private ObservableCollection<string> _fullScreenMonitorOptions = new();
    /// <summary>
    /// Initializes a new instance of the <see cref="ExtendedFovWidgetViewModel"/> class.
    /// </summary>
    public ExtendedFovWidgetViewModel()
    {
        // Each focus-lost command sends the tile's current value again when its box loses focus,
        // even if the value did not change. It passes the present validation result with it, so
        // the executor sees whether the value is in range.
        FocalPower0FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.FocalPower, _focalPower0.Value, IsValid()));
        FocalPower1FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.FocalPower, _focalPower1.Value, IsValid()));
        FocalPower2FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.FocalPower, _focalPower2.Value, IsValid()));
        FocalPower3FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.FocalPower, _focalPower3.Value, IsValid()));

        Rotation0FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.Rotation, _rotation0.Value, IsValid()));
        Rotation1FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.Rotation, _rotation1.Value, IsValid()));
        Rotation2FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.Rotation, _rotation2.Value, IsValid()));
        Rotation3FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.Rotation, _rotation3.Value, IsValid()));

        AngleY0FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.AngleY, _angleY0.Value, IsValid()));
        AngleY1FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.AngleY, _angleY1.Value, IsValid()));
        AngleY2FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.AngleY, _angleY2.Value, IsValid()));
        AngleY3FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.AngleY, _angleY3.Value, IsValid()));

        AngleX0FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.AngleX, _angleX0.Value, IsValid()));
        AngleX1FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.AngleX, _angleX1.Value, IsValid()));
        AngleX2FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.AngleX, _angleX2.Value, IsValid()));
        AngleX3FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.AngleX, _angleX3.Value, IsValid()));
        CloseSettingsCommand = new DelegateCommand(CloseSettings);
        
        ExposureTime0FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.ExposureTime, _exposureTime0.Value, IsValid()));
        ExposureTime1FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.ExposureTime, _exposureTime1.Value, IsValid()));
        ExposureTime2FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.ExposureTime, _exposureTime2.Value, IsValid()));
        ExposureTime3FocusLostCommand = new DelegateCommand(() => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.ExposureTime, _exposureTime3.Value, IsValid()));
    }

    /// <summary>
    /// Gets or sets the command for the FocalPower0 focus lost.
    /// </summary>
    public ICommand FocalPower0FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the FocalPower1 focus lost.
    /// </summary>
    public ICommand FocalPower1FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the FocalPower2 focus lost.
    /// </summary>
    public ICommand FocalPower2FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the FocalPower3 focus lost.
    /// </summary>
    public ICommand FocalPower3FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the Rotation0 focus lost.
    /// </summary>
    public ICommand Rotation0FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the Rotation1 focus lost.
    /// </summary>
    public ICommand Rotation1FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the Rotation2 focus lost.
    /// </summary>
    public ICommand Rotation2FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the Rotation3 focus lost.
    /// </summary>
    public ICommand Rotation3FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the AngleY0 focus lost.
    /// </summary>
    public ICommand AngleY0FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the AngleY1 focus lost.
    /// </summary>
    public ICommand AngleY1FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the AngleY2 focus lost.
    /// </summary>
    public ICommand AngleY2FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the AngleY3 focus lost.
    /// </summary>
    public ICommand AngleY3FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the AngleX0 focus lost.
    /// </summary>
    public ICommand AngleX0FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the AngleX1 focus lost.
    /// </summary>
    public ICommand AngleX1FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the AngleX2 focus lost.
    /// </summary>
    public ICommand AngleX2FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the AngleX3 focus lost.
    /// </summary>
    public ICommand AngleX3FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command to close the settings menu.
    /// </summary>
    public ICommand CloseSettingsCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the ExposureTime0 focus lost.
    /// </summary>
    public ICommand ExposureTime0FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the ExposureTime1 focus lost.
    /// </summary>
    public ICommand ExposureTime1FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the ExposureTime2 focus lost.
    /// </summary>
    public ICommand ExposureTime2FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for the ExposureTime3 focus lost.
    /// </summary>
    public ICommand ExposureTime3FocusLostCommand { get; set; }

    /// <summary>
    /// Gets or sets the mirror settle time in milliseconds.
    /// </summary>
    public string MirrorSettleTime
    {
        // Text that does not parse as an int is ignored and the previous value is kept. This
        // setter raises no change notification, so the view keeps whatever the user typed.
        get => _mirrorSettleTime.ToString();
        set
        {
            if (int.TryParse(value, out int parsed))
            {
                _mirrorSettleTime = parsed;
            }
        }
    }

    /// <summary>
    /// Gets or sets whether an autofocus run is in progress.
    /// </summary>
    public bool IsAutofocusRunning
    {
        get => _isAutofocusRunning;
        set => SetProperty(ref _isAutofocusRunning, value);
    }

    /// <summary>
    /// Gets or sets whether click-to-autofocus is enabled.
    /// </summary>
    public bool IsClickAutofocusEnabled
    {
        get => _isClickAutofocusEnabled;
        set => SetProperty(ref _isClickAutofocusEnabled, value);
    }

    /// <summary>
    /// Gets or sets whether auto white balance is enabled.
    /// </summary>
    public bool IsWhiteBalanceAutoEnabled
    {
        get => _isWhiteBalanceAutoEnabled;
        set
        {
            // White balance runs every time true is assigned, even if the value was already true,
            // because the result of SetProperty is not checked. Assigning false stops nothing
            // here.
            SetProperty(ref _isWhiteBalanceAutoEnabled, value);
            if (_isWhiteBalanceAutoEnabled)
            {
                ViewExecutorModule.ExecuteAutomaticWhiteBalance();
            }
        }
    }

    /// <summary>
    /// Closes the settings menu and pushes the settings to the view executor.
    /// </summary>
    private void CloseSettings()
    {
        // The steps run in this order: autofocus parameters, then time per image, then mirror
        // settle time, and hiding the settings panel comes last. This way every setting has been
        // handed over before the panel closes.
        ViewExecutorModule.SetAutofocusParameters(
            IsClickAutofocusEnabled,
            LensSettleTime,
            AutofocusFocalPowerRangeMin,
            AutofocusFocalPowerRangeMax,
            FineSweepDelta,
            CoarseSweepDelta,
            AutofocusExposureTime);
        ViewExecutorModule.SetTimePerImage(_timePerImage.Value);
        ViewExecutorModule.SetMirrorSettleTime(_mirrorSettleTime);
        ViewExecutorModule.ToggleSettings(false);
    }

    /// <summary>
    /// Gets or sets the list of Full Screen target display options.
    /// </summary>
    public ObservableCollection<string> FullScreenMonitorOptions
    {
        get => _fullScreenMonitorOptions;
        set => SetProperty(ref _fullScreenMonitorOptions, value);
    }

    /// <summary>
    /// Gets or sets the zero-based index of the selected Full Screen target display.
    /// </summary>
    public int SelectedFullScreenMonitorIndex
    {
        get => _selectedFullScreenMonitorIndex;
        set => SetProperty(ref _selectedFullScreenMonitorIndex, value);
    }

    /// <summary>
    /// Gets or sets the lens settle time in milliseconds.
    /// </summary>
    public int LensSettleTime
    {
        get => _lensSettleTime;
        set => SetProperty(ref _lensSettleTime, value);
    }

    /// <summary>
    /// Gets or sets the autofocus focal power range minimum.
    /// </summary>
    public float AutofocusFocalPowerRangeMin
    {
        get => _autofocusFocalPowerRangeMin;
        set => SetProperty(ref _autofocusFocalPowerRangeMin, value);
    }

    /// <summary>
    /// Gets or sets the autofocus focal power range maximum.
    /// </summary>
    public float AutofocusFocalPowerRangeMax
    {
        get => _autofocusFocalPowerRangeMax;
        set => SetProperty(ref _autofocusFocalPowerRangeMax, value);
    }

    /// <summary>
    /// Gets or sets the fine sweep delta.
    /// </summary>
    public float FineSweepDelta
    {
        get => _fineSweepDelta;
        set => SetProperty(ref _fineSweepDelta, value);
    }

    /// <summary>
    /// Gets or sets the coarse sweep delta.
    /// </summary>
    public float CoarseSweepDelta
    {
        get => _coarseSweepDelta;
        set => SetProperty(ref _coarseSweepDelta, value);
    }

    /// <summary>
    /// Gets or sets the autofocus exposure time (default 200000).
    /// </summary>
    public int AutofocusExposureTime
    {
        get => _autofocusExposureTime;
        set => SetProperty(ref _autofocusExposureTime, value);
    }

    /// <summary>
    /// Gets or sets the focal power minimum.
    /// </summary>
    public float FocalPowerMinimum
    {
        get => _focalPowerMinimum;
        set => SetProperty(ref _focalPowerMinimum, value);
    }

    /// <summary>
    /// Gets or sets the focal power maximum.
    /// </summary>
    public float FocalPowerMaximum
    {
        get => _focalPowerMaximum;
        set => SetProperty(ref _focalPowerMaximum, value);
    }

    /// <summary>
    /// Gets or sets the exposure time minimum.
    /// </summary>
    public float ExposureTimeMin
    {
        get => _exposureTimeMinimum;
        set => SetProperty(ref _exposureTimeMinimum, value);
    }

    /// <summary>
    /// Gets or sets the exposure time maximum.
    /// </summary>
    public float ExposureTimeMax
    {
        get => _exposureTimeMaximum;
        set => SetProperty(ref _exposureTimeMaximum, value);
    }

    /// <summary>
    /// Gets or sets the wide live view image.
    /// </summary>
    public ImageSource? WideLiveViewImage
    {
        get => _wideLiveViewImage;
        set => SetProperty(ref _wideLiveViewImage, value);
    }

    /// <summary>
    /// Gets or sets the live view image 0.
    /// </summary>
    public ImageSource? LiveViewImage0
    {
        get => _liveViewImage0;
        set => SetProperty(ref _liveViewImage0, value);
    }

    /// <summary>
    /// Gets or sets the live view image 1.
    /// </summary>
    public ImageSource? LiveViewImage1
    {
        get => _liveViewImage1;
        set => SetProperty(ref _liveViewImage1, value);
    }

    /// <summary>
    /// Gets or sets the live view image 2.
    /// </summary>
    public ImageSource? LiveViewImage2
    {
        get => _liveViewImage2;
        set => SetProperty(ref _liveViewImage2, value);
    }

    /// <summary>
    /// Gets or sets the live view image 3.
    /// </summary>
    public ImageSource? LiveViewImage3
    {
        get => _liveViewImage3;
        set => SetProperty(ref _liveViewImage3, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 0 left (display coordinates).
    /// </summary>
    public double WideRect0Left
    {
        get => _wideRect0Left;
        set => SetProperty(ref _wideRect0Left, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 0 top.
    /// </summary>
    public double WideRect0Top
    {
        get => _wideRect0Top;
        set => SetProperty(ref _wideRect0Top, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 0 width.
    /// </summary>
    public double WideRect0Width
    {
        get => _wideRect0Width;
        set => SetProperty(ref _wideRect0Width, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 0 height.
    /// </summary>
    public double WideRect0Height
    {
        get => _wideRect0Height;
        set => SetProperty(ref _wideRect0Height, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 1 left.
    /// </summary>
    public double WideRect1Left
    {
        get => _wideRect1Left;
        set => SetProperty(ref _wideRect1Left, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 1 top.
    /// </summary>
    public double WideRect1Top
    {
        get => _wideRect1Top;
        set => SetProperty(ref _wideRect1Top, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 1 width.
    /// </summary>
    public double WideRect1Width
    {
        get => _wideRect1Width;
        set => SetProperty(ref _wideRect1Width, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 1 height.
    /// </summary>
    public double WideRect1Height
    {
        get => _wideRect1Height;
        set => SetProperty(ref _wideRect1Height, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 2 left.
    /// </summary>
    public double WideRect2Left
    {
        get => _wideRect2Left;
        set => SetProperty(ref _wideRect2Left, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 2 top.
    /// </summary>
    public double WideRect2Top
    {
        get => _wideRect2Top;
        set => SetProperty(ref _wideRect2Top, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 2 width.
    /// </summary>
    public double WideRect2Width
    {
        get => _wideRect2Width;
        set => SetProperty(ref _wideRect2Width, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 2 height.
    /// </summary>
    public double WideRect2Height
    {
        get => _wideRect2Height;
        set => SetProperty(ref _wideRect2Height, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 3 left.
    /// </summary>
    public double WideRect3Left
    {
        get => _wideRect3Left;
        set => SetProperty(ref _wideRect3Left, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 3 top.
    /// </summary>
    public double WideRect3Top
    {
        get => _wideRect3Top;
        set => SetProperty(ref _wideRect3Top, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 3 width.
    /// </summary>
    public double WideRect3Width
    {
        get => _wideRect3Width;
        set => SetProperty(ref _wideRect3Width, value);
    }

    /// <summary>
    /// Gets or sets the wide FoV rectangle 3 height.
    /// </summary>
    public double WideRect3Height
    {
        get => _wideRect3Height;
        set => SetProperty(ref _wideRect3Height, value);
    }

    /// <summary>
    /// Gets or sets the wide image pixel width.
    /// </summary>
    public double WideImagePixelWidth
    {
        get => _wideImagePixelWidth;
        set => SetProperty(ref _wideImagePixelWidth, value);
    }

    /// <summary>
    /// Gets or sets the wide image pixel height.
    /// </summary>
    public double WideImagePixelHeight
    {
        get => _wideImagePixelHeight;
        set => SetProperty(ref _wideImagePixelHeight, value);
    }

    /// <summary>
    /// Gets or sets a value indicating whether exposure time 0 is enabled.
    /// </summary>
    public bool ExposureTime0Enabled
    {
        get => _exposureTime0Enabled;
        set
        {
            // The executor is told only when the flag actually changes, so assigning the same
            // value again sends nothing to the device.
            if (SetProperty(ref _exposureTime0Enabled, value))
            {
                ViewExecutorModule.SetExposureTimeEnabled(0, value);
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether exposure time 1 is enabled.
    /// </summary>
    public bool ExposureTime1Enabled
    {
        get => _exposureTime1Enabled;
        set
        {
            if (SetProperty(ref _exposureTime1Enabled, value))
            {
                ViewExecutorModule.SetExposureTimeEnabled(1, value);
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether exposure time 2 is enabled.
    /// </summary>
    public bool ExposureTime2Enabled
    {
        get => _exposureTime2Enabled;
        set
        {
            if (SetProperty(ref _exposureTime2Enabled, value))
            {
                ViewExecutorModule.SetExposureTimeEnabled(2, value);
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether exposure time 3 is enabled.
    /// </summary>
    public bool ExposureTime3Enabled
    {
        get => _exposureTime3Enabled;
        set
        {
            if (SetProperty(ref _exposureTime3Enabled, value))
            {
                ViewExecutorModule.SetExposureTimeEnabled(3, value);
            }
        }
    }

    /// <inheritdoc/>
    public override void OnViewExecutorChange(ExtendedFovWidgetModel model)
    {
        // A null model is ignored and the view keeps its last state.
        if (model == null)
        {
            return;
        }

        // Every field is compared before it is assigned so that unchanged data raises no change
        // notification. For the tile values this matters more: their setters also send the value
        // to the device.
        if (IsAutofocusRunning != model.AutofocusRunning)
        {
            IsAutofocusRunning = model.AutofocusRunning;
        }

        // Only push the wide image when the model holds a frozen instance.
        if (!(model.WideImage?.IsFrozen != true)
            && WideLiveViewImage != model.WideImage)
        {
            WideLiveViewImage = model.WideImage;
        }

        // A new live image is taken only when it is frozen and is a different instance from the
        // one shown; see IsImageUpdated.
        if (IsImageUpdated(model.Image0, LiveViewImage0))
        {
            LiveViewImage0 = model.Image0!.LiveViewImage;
        }

        if (IsImageUpdated(model.Image1, LiveViewImage1))
        {
            LiveViewImage1 = model.Image1!.LiveViewImage;
        }

        if (IsImageUpdated(model.Image2, LiveViewImage2))
        {
            LiveViewImage2 = model.Image2!.LiveViewImage;
        }

        if (IsImageUpdated(model.Image3, LiveViewImage3))
        {
            LiveViewImage3 = model.Image3!.LiveViewImage;
        }

        if (SettingsOpen != model.SettingsOpen)
        {
            SettingsOpen = model.SettingsOpen;
        }

        // From here on, Image0 to Image3 are dereferenced without a null check, so all four must
        // be set by the time a model arrives. Values are compared as current-culture text against
        // the field's Representation. A new text goes through the normal setter, and that setter
        // pushes the value to the device again.
        if (AngleX0 != model.Image0!.AngleX.ToString())
        {
            AngleX0 = model.Image0.AngleX.ToString();
        }

        if (AngleX1 != model.Image1!.AngleX.ToString())
        {
            AngleX1 = model.Image1.AngleX.ToString();
        }

        if (AngleX2 != model.Image2!.AngleX.ToString())
        {
            AngleX2 = model.Image2.AngleX.ToString();
        }

        if (AngleX3 != model.Image3!.AngleX.ToString())
        {
            AngleX3 = model.Image3.AngleX.ToString();
        }

        if (AngleY0 != model.Image0.AngleY.ToString())
        {
            AngleY0 = model.Image0.AngleY.ToString();
        }

        if (AngleY1 != model.Image1.AngleY.ToString())
        {
            AngleY1 = model.Image1.AngleY.ToString();
        }

        if (AngleY2 != model.Image2.AngleY.ToString())
        {
            AngleY2 = model.Image2.AngleY.ToString();
        }

        if (AngleY3 != model.Image3.AngleY.ToString())
        {
            AngleY3 = model.Image3.AngleY.ToString();
        }

        // The same applies to focal power. For example, a model value of 0.5 shown as "0.5" causes
        // no write, while "0.75" is written and then sent to the device.
        if (FocalPower0 != model.Image0.FocalPower.ToString())
        {
            FocalPower0 = model.Image0.FocalPower.ToString();
        }

        if (FocalPower1 != model.Image1.FocalPower.ToString())
        {
            FocalPower1 = model.Image1.FocalPower.ToString();
        }

        if (FocalPower2 != model.Image2.FocalPower.ToString())
        {
            FocalPower2 = model.Image2.FocalPower.ToString();
        }

        if (FocalPower3 != model.Image3.FocalPower.ToString())
        {
            FocalPower3 = model.Image3.FocalPower.ToString();
        }

        // FoV rectangle coordinates
        if (WideRect0Left != model.WideFov0Left) WideRect0Left = model.WideFov0Left;
        if (WideRect0Top != model.WideFov0Top) WideRect0Top = model.WideFov0Top;
        if (WideRect0Width != model.WideFov0Width) WideRect0Width = model.WideFov0Width;
        if (WideRect0Height != model.WideFov0Height) WideRect0Height = model.WideFov0Height;

        if (WideRect1Left != model.WideFov1Left) WideRect1Left = model.WideFov1Left;
        if (WideRect1Top != model.WideFov1Top) WideRect1Top = model.WideFov1Top;
        if (WideRect1Width != model.WideFov1Width) WideRect1Width = model.WideFov1Width;
        if (WideRect1Height != model.WideFov1Height) WideRect1Height = model.WideFov1Height;

        if (WideRect2Left != model.WideFov2Left) WideRect2Left = model.WideFov2Left;
        if (WideRect2Top != model.WideFov2Top) WideRect2Top = model.WideFov2Top;
        if (WideRect2Width != model.WideFov2Width) WideRect2Width = model.WideFov2Width;
        if (WideRect2Height != model.WideFov2Height) WideRect2Height = model.WideFov2Height;

        if (WideRect3Left != model.WideFov3Left) WideRect3Left = model.WideFov3Left;
        if (WideRect3Top != model.WideFov3Top) WideRect3Top = model.WideFov3Top;
        if (WideRect3Width != model.WideFov3Width) WideRect3Width = model.WideFov3Width;
        if (WideRect3Height != model.WideFov3Height) WideRect3Height = model.WideFov3Height;

        // This copy runs the other way, from view to model. The displayed pixel size is written
        // into the model only when it differs by more than one pixel. For example, 1920 against
        // 1920.6 is left alone, while 1920 against 1917 writes 1920 into the model. The tolerance
        // keeps sub-pixel layout jitter from rewriting the model on every update.
        if (Math.Abs(WideImagePixelWidth - model.WideImagePixelWidth) > 1) model.WideImagePixelWidth = WideImagePixelWidth;
        if (Math.Abs(WideImagePixelHeight - model.WideImagePixelHeight) > 1) model.WideImagePixelHeight = WideImagePixelHeight;
    }

    /// <summary>
    /// Callback of the tile setters: each tile value is bound twice (applying and Text property)
    /// over one FloatDataModel, so after a change both names are raised and both boxes show the
    /// stored representation.
    /// </summary>
    private void ExecuteCommands(string propertyName)
    {
        string baseName = propertyName.EndsWith("Text") ? propertyName[..^4] : propertyName;
        RaisePropertyChanged(baseName);
        RaisePropertyChanged(baseName + "Text");
    }

    /// <summary>
    /// Returns true only when the model image is frozen and the live-view property
    /// holds a different instance.
    /// </summary>
    private bool IsImageUpdated(FovImage? modelImage, ImageSource? liveViewImage)
    {
        // The test is by reference, not by content, so a new frozen image with the same pixels
        // still counts as an update.
        return modelImage != null
            && modelImage.LiveViewImage != null
            && modelImage.LiveViewImage.IsFrozen
            && !ReferenceEquals(liveViewImage, modelImage.LiveViewImage);
    }

    /// <summary>
    /// Gets or sets a value indicating whether settings are open.
    /// </summary>
    public bool SettingsOpen
    {
        get => _settingsOpen;
        set { SetProperty(ref _settingsOpen, value); }
    }

    /// <summary>
    /// Gets or sets the time per image.
    /// </summary>
    public string TimePerImage
    {
        get => _timePerImage.Representation;
        set
        {
            // The text is normalised to float form before being stored. TimePerImageText stores
            // the raw text as typed.
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            SetProperty(ref _timePerImage, newFloatString);
        }
    }

    /// <summary>
    /// Gets or sets the time per image text without applying.
    /// </summary>
    public string TimePerImageText
    {
        get => _timePerImage.Representation;
        set
        {
            SetProperty(ref _timePerImage, value);
        }
    }

    /// <summary>
    /// Gets or sets the exposure time 0.
    /// </summary>
    public string ExposureTime0
    {
        get => _exposureTime0.Representation;
        set
        {
            // This setter is the applying path. It normalises the text, and when the stored value
            // changes and parses to a number, it sends the value for this tile to the device
            // through SetWhenAvailable. An unparsable entry gives NaN and is never sent.
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _exposureTime0, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_exposureTime0.Value))
                {
                    // The lambda reads the field at the time it runs, so it sends the latest value
                    // rather than the one captured here.
                    SetWhenAvailable(_exposureTime0, () => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.ExposureTime, _exposureTime0.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the exposure time 0 text without applying.
    /// </summary>
    public string ExposureTime0Text
    {
        get => _exposureTime0.Representation;
        set
        {
            // The Text variant stores the raw text and runs validation through ExecuteCommands. It
            // does not send anything; the device is updated by the focus-lost command or by the
            // applying setter.
            SetProperty(ref _exposureTime0, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the exposure time 1.
    /// </summary>
    public string ExposureTime1
    {
        get => _exposureTime1.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _exposureTime1, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_exposureTime1.Value))
                {
                    SetWhenAvailable(_exposureTime1, () => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.ExposureTime, _exposureTime1.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the exposure time 1 text without applying.
    /// </summary>
    public string ExposureTime1Text
    {
        get => _exposureTime1.Representation;
        set
        {
            SetProperty(ref _exposureTime1, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the exposure time 2.
    /// </summary>
    public string ExposureTime2
    {
        get => _exposureTime2.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _exposureTime2, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_exposureTime2.Value))
                {
                    SetWhenAvailable(_exposureTime2, () => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.ExposureTime, _exposureTime2.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the exposure time 2 text without applying.
    /// </summary>
    public string ExposureTime2Text
    {
        get => _exposureTime2.Representation;
        set
        {
            SetProperty(ref _exposureTime2, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the exposure time 3.
    /// </summary>
    public string ExposureTime3
    {
        get => _exposureTime3.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _exposureTime3, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_exposureTime3.Value))
                {
                    SetWhenAvailable(_exposureTime3, () => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.ExposureTime, _exposureTime3.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the exposure time 3 text without applying.
    /// </summary>
    public string ExposureTime3Text
    {
        get => _exposureTime3.Representation;
        set
        {
            SetProperty(ref _exposureTime3, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the angle Y 0.
    /// </summary>
    public string AngleY0
    {
        get => _angleY0.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _angleY0, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_angleY0.Value))
                {
                    SetWhenAvailable(_angleY0, () => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.AngleY, _angleY0.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the angle Y 0 text without applying.
    /// </summary>
    public string AngleY0Text
    {
        get => _angleY0.Representation;
        set
        {
            SetProperty(ref _angleY0, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the angle X 0.
    /// </summary>
    public string AngleX0
    {
        get => _angleX0.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _angleX0, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_angleX0.Value))
                {
                    SetWhenAvailable(_angleX0, () => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.AngleX, _angleX0.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the angle X 0 text without applying.
    /// </summary>
    public string AngleX0Text
    {
        get => _angleX0.Representation;
        set
        {
            SetProperty(ref _angleX0, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the angle Y 1.
    /// </summary>
    public string AngleY1
    {
        get => _angleY1.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _angleY1, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_angleY1.Value))
                {
                    SetWhenAvailable(_angleY1, () => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.AngleY, _angleY1.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the angle Y 1 text without applying.
    /// </summary>
    public string AngleY1Text
    {
        get => _angleY1.Representation;
        set
        {
            SetProperty(ref _angleY1, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the angle X 1.
    /// </summary>
    public string AngleX1
    {
        get => _angleX1.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _angleX1, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_angleX1.Value))
                {
                    SetWhenAvailable(_angleX1, () => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.AngleX, _angleX1.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the angle X 1 text without applying.
    /// </summary>
    public string AngleX1Text
    {
        get => _angleX1.Representation;
        set
        {
            SetProperty(ref _angleX1, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the angle Y 2.
    /// </summary>
    public string AngleY2
    {
        get => _angleY2.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _angleY2, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_angleY2.Value))
                {
                    SetWhenAvailable(_angleY2, () => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.AngleY, _angleY2.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the angle Y 2 text without applying.
    /// </summary>
    public string AngleY2Text
    {
        get => _angleY2.Representation;
        set
        {
            SetProperty(ref _angleY2, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the angle X 2.
    /// </summary>
    public string AngleX2
    {
        get => _angleX2.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _angleX2, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_angleX2.Value))
                {
                    SetWhenAvailable(_angleX2, () => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.AngleX, _angleX2.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the angle X 2 text without applying.
    /// </summary>
    public string AngleX2Text
    {
        get => _angleX2.Representation;
        set
        {
            SetProperty(ref _angleX2, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the angle Y 3.
    /// </summary>
    public string AngleY3
    {
        get => _angleY3.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _angleY3, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_angleY3.Value))
                {
                    SetWhenAvailable(_angleY3, () => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.AngleY, _angleY3.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the angle Y 3 text without applying.
    /// </summary>
    public string AngleY3Text
    {
        get => _angleY3.Representation;
        set
        {
            SetProperty(ref _angleY3, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the angle X 3.
    /// </summary>
    public string AngleX3
    {
        get => _angleX3.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _angleX3, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_angleX3.Value))
                {
                    SetWhenAvailable(_angleX3, () => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.AngleX, _angleX3.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the angle X 3 text without applying.
    /// </summary>
    public string AngleX3Text
    {
        get => _angleX3.Representation;
        set
        {
            SetProperty(ref _angleX3, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the focal power 0.
    /// </summary>
    public string FocalPower0
    {
        get => _focalPower0.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _focalPower0, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_focalPower0.Value))
                {
                    SetWhenAvailable(_focalPower0, () => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.FocalPower, _focalPower0.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the focal power 0 text without applying.
    /// </summary>
    public string FocalPower0Text
    {
        get => _focalPower0.Representation;
        set
        {
            SetProperty(ref _focalPower0, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the focal power 1.
    /// </summary>
    public string FocalPower1
    {
        get => _focalPower1.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _focalPower1, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_focalPower1.Value))
                {
                    SetWhenAvailable(_focalPower1, () => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.FocalPower, _focalPower1.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the focal power 1 text without applying.
    /// </summary>
    public string FocalPower1Text
    {
        get => _focalPower1.Representation;
        set
        {
            SetProperty(ref _focalPower1, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the focal power 2.
    /// </summary>
    public string FocalPower2
    {
        get => _focalPower2.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _focalPower2, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_focalPower2.Value))
                {
                    SetWhenAvailable(_focalPower2, () => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.FocalPower, _focalPower2.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the focal power 2 text without applying.
    /// </summary>
    public string FocalPower2Text
    {
        get => _focalPower2.Representation;
        set
        {
            SetProperty(ref _focalPower2, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the focal power 3.
    /// </summary>
    public string FocalPower3
    {
        get => _focalPower3.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _focalPower3, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_focalPower3.Value))
                {
                    SetWhenAvailable(_focalPower3, () => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.FocalPower, _focalPower3.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the focal power 3 text without applying.
    /// </summary>
    public string FocalPower3Text
    {
        get => _focalPower3.Representation;
        set
        {
            SetProperty(ref _focalPower3, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the rotation 0.
    /// </summary>
    public string Rotation0
    {
        get => _rotation0.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _rotation0, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_rotation0.Value))
                {
                    SetWhenAvailable(_rotation0, () => ViewExecutorModule.ChangeValueInDeviceAsync(0, EFoVParameters.Rotation, _rotation0.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the rotation 0 text without applying.
    /// </summary>
    public string Rotation0Text
    {
        get => _rotation0.Representation;
        set
        {
            SetProperty(ref _rotation0, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the rotation 1.
    /// </summary>
    public string Rotation1
    {
        get => _rotation1.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _rotation1, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_rotation1.Value))
                {
                    SetWhenAvailable(_rotation1, () => ViewExecutorModule.ChangeValueInDeviceAsync(1, EFoVParameters.Rotation, _rotation1.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the rotation 1 text without applying.
    /// </summary>
    public string Rotation1Text
    {
        get => _rotation1.Representation;
        set
        {
            SetProperty(ref _rotation1, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the rotation 2.
    /// </summary>
    public string Rotation2
    {
        get => _rotation2.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _rotation2, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_rotation2.Value))
                {
                    SetWhenAvailable(_rotation2, () => ViewExecutorModule.ChangeValueInDeviceAsync(2, EFoVParameters.Rotation, _rotation2.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the rotation 2 text without applying.
    /// </summary>
    public string Rotation2Text
    {
        get => _rotation2.Representation;
        set
        {
            SetProperty(ref _rotation2, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets the rotation 3.
    /// </summary>
    public string Rotation3
    {
        get => _rotation3.Representation;
        set
        {
            string newFloatString = GeneralModuleUiConstants.DoubleStringToFloatString(value);

            if (SetProperty(ref _rotation3, newFloatString, ExecuteCommands))
            {
                if (!float.IsNaN(_rotation3.Value))
                {
                    SetWhenAvailable(_rotation3, () => ViewExecutorModule.ChangeValueInDeviceAsync(3, EFoVParameters.Rotation, _rotation3.Value, IsValid()));
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the rotation 3 text without applying.
    /// </summary>
    public string Rotation3Text
    {
        get => _rotation3.Representation;
        set
        {
            SetProperty(ref _rotation3, value, ExecuteCommands);
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether autofocus 0 is enabled.
    /// </summary>
    public bool Autofocus0Enabled
    {
        // The per-tile autofocus flags are not read anywhere in this class.
        get => _autofocus0Enabled;
        set { SetProperty(ref _autofocus0Enabled, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether autofocus 1 is enabled.
    /// </summary>
    public bool Autofocus1Enabled
    {
        get => _autofocus1Enabled;
        set { SetProperty(ref _autofocus1Enabled, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether autofocus 2 is enabled.
    /// </summary>
    public bool Autofocus2Enabled
    {
        get => _autofocus2Enabled;
        set { SetProperty(ref _autofocus2Enabled, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether autofocus 3 is enabled.
    /// </summary>
    public bool Autofocus3Enabled
    {
        get => _autofocus3Enabled;
        set { SetProperty(ref _autofocus3Enabled, value); }
    }

    /// <inheritdoc/>
    public override void PostRegistration()
    {
        // The executor is told the widget is open before the device is queried for its ranges.
        ViewExecutorModule.WidgetOpen();

        (float min, float max) = ViewExecutorModule.GetFocalPowerMinimumMaximum();
        // The limits must be fetched before the rules below are added. Those rules receive the min
        // and max as values at the time of the call, so a later change to FocalPowerMinimum,
        // ExposureTimeMin and the rest does not move the checked range.
        FocalPowerMinimum = min;
        FocalPowerMaximum = max;
        ExposureTimeMin = ViewExecutorModule.GetExposureTimeMin();
        ExposureTimeMax = ViewExecutorModule.GetExposureTimeMax();
        float exposureTime = ViewExecutorModule.GetExposureTime();

        // All four tiles start at the device's single current exposure time, formatted in the
        // current culture. Because these go through the applying setters, each one may also be
        // sent to the device.
        ExposureTime0 = exposureTime.ToString(CultureInfo.CurrentCulture);
        ExposureTime1 = exposureTime.ToString(CultureInfo.CurrentCulture);
        ExposureTime2 = exposureTime.ToString(CultureInfo.CurrentCulture);
        ExposureTime3 = exposureTime.ToString(CultureInfo.CurrentCulture);

        // Range rules are attached to the Text properties, so a value is flagged while it is being
        // typed. IsValid then reports the result to every device call.
        Rules.AddRange(nameof(ExposureTime0Text), Localization.ExposureTime, _exposureTimeMinimum, _exposureTimeMaximum, x => x._exposureTime0.Value);
        Rules.AddRange(nameof(ExposureTime1Text), Localization.ExposureTime, _exposureTimeMinimum, _exposureTimeMaximum, x => x._exposureTime1.Value);
        Rules.AddRange(nameof(ExposureTime2Text), Localization.ExposureTime, _exposureTimeMinimum, _exposureTimeMaximum, x => x._exposureTime2.Value);
        Rules.AddRange(nameof(ExposureTime3Text), Localization.ExposureTime, _exposureTimeMinimum, _exposureTimeMaximum, x => x._exposureTime3.Value);
        Rules.AddRange(nameof(FocalPower0Text), Localization.FocalPower, _focalPowerMinimum, _focalPowerMaximum, x => x._focalPower0.Value);
        Rules.AddRange(nameof(FocalPower1Text), Localization.FocalPower, _focalPowerMinimum, _focalPowerMaximum, x => x._focalPower1.Value);
        Rules.AddRange(nameof(FocalPower2Text), Localization.FocalPower, _focalPowerMinimum, _focalPowerMaximum, x => x._focalPower2.Value);
        Rules.AddRange(nameof(FocalPower3Text), Localization.FocalPower, _focalPowerMinimum, _focalPowerMaximum, x => x._focalPower3.Value);
        // Rotation is limited to -180..180 and mirror angles to -1..1. These bounds are fixed here
        // and are not read from the device.
        Rules.AddRange(nameof(Rotation0Text), FoVSetup.Resources.Localization.ExtendedFov_Rotation, -180.0, 180.0, x => x._rotation0.Value);
        Rules.AddRange(nameof(Rotation1Text), FoVSetup.Resources.Localization.ExtendedFov_Rotation, -180.0, 180.0, x => x._rotation1.Value);
        Rules.AddRange(nameof(Rotation2Text), FoVSetup.Resources.Localization.ExtendedFov_Rotation, -180.0, 180.0, x => x._rotation2.Value);
        Rules.AddRange(nameof(Rotation3Text), FoVSetup.Resources.Localization.ExtendedFov_Rotation, -180.0, 180.0, x => x._rotation3.Value);
        Rules.AddRange(nameof(AngleX0Text), FoVSetup.Resources.Localization.ExtendedFov_X, -1.0, 1.0, x => x._angleX0.Value);
        Rules.AddRange(nameof(AngleX1Text), FoVSetup.Resources.Localization.ExtendedFov_X, -1.0, 1.0, x => x._angleX1.Value);
        Rules.AddRange(nameof(AngleX2Text), FoVSetup.Resources.Localization.ExtendedFov_X, -1.0, 1.0, x => x._angleX2.Value);
        Rules.AddRange(nameof(AngleX3Text), FoVSetup.Resources.Localization.ExtendedFov_X, -1.0, 1.0, x => x._angleX3.Value);
        Rules.AddRange(nameof(AngleY0Text), FoVSetup.Resources.Localization.ExtendedFov_Y, -1.0, 1.0, x => x._angleY0.Value);
        Rules.AddRange(nameof(AngleY1Text), FoVSetup.Resources.Localization.ExtendedFov_Y, -1.0, 1.0, x => x._angleY1.Value);
        Rules.AddRange(nameof(AngleY2Text), FoVSetup.Resources.Localization.ExtendedFov_Y, -1.0, 1.0, x => x._angleY2.Value);
        Rules.AddRange(nameof(AngleY3Text), FoVSetup.Resources.Localization.ExtendedFov_Y, -1.0, 1.0, x => x._angleY3.Value);
    }

    /// <inheritdoc/>
    public override void PostCloseWidget()
    {
        ViewExecutorModule.WidgetClose();
    }

    /// <inheritdoc/>
    public override void PostReopenWidget()
    {
        ViewExecutorModule.WidgetReopen();
    }

    /// <summary>
    /// Resets the image pixel size through the view executor.
    /// </summary>
    public void ResetPixelSize()
    {
        ViewExecutorModule.ResetPixelSize();
    }

    /// <summary>
    /// Starts the autofocus for the given image.
    /// </summary>
    /// <param name="selectedImage">The index of the preview image (0–3).</param>
    /// <param name="pixelX">The X pixel coordinate of the click.</param>
    /// <param name="pixelY">The Y pixel coordinate of the click.</param>
    /// <param name="pixelWidth">The width of the preview image in pixels.</param>
    /// <param name="pixelHeight">The height of the preview image in pixels.</param>
    public void StartAutoFocus(int selectedImage, int pixelX, int pixelY, int pixelWidth, int pixelHeight)
    {
        // Autofocus runs on a thread-pool thread so the UI stays responsive, and this method
        // returns before focusing ends. The result is assigned through the applying setter on that
        // thread, so the new focal power is also sent to the device.
        Task.Run(() =>
        {
            // Indexes other than 0 to 3 fall through without any action.
            switch (selectedImage)
            {
                case 0:
                    // The sweep starts from the tile's current focal power and uses the settings
                    // panel values as they are at this moment.
                    FocalPower0 = ViewExecutorModule.StartAutofocus(selectedImage, _focalPower0.Value, pixelX, pixelY, pixelWidth, pixelHeight, LensSettleTime, AutofocusFocalPowerRangeMin, AutofocusFocalPowerRangeMax, FineSweepDelta, CoarseSweepDelta, AutofocusExposureTime).ToString(CultureInfo.CurrentCulture);
                    break;
                case 1:
                    FocalPower1 = ViewExecutorModule.StartAutofocus(selectedImage, _focalPower1.Value, pixelX, pixelY, pixelWidth, pixelHeight, LensSettleTime, AutofocusFocalPowerRangeMin, AutofocusFocalPowerRangeMax, FineSweepDelta, CoarseSweepDelta, AutofocusExposureTime).ToString(CultureInfo.CurrentCulture);
                    break;
                case 2:
                    FocalPower2 = ViewExecutorModule.StartAutofocus(selectedImage, _focalPower2.Value, pixelX, pixelY, pixelWidth, pixelHeight, LensSettleTime, AutofocusFocalPowerRangeMin, AutofocusFocalPowerRangeMax, FineSweepDelta, CoarseSweepDelta, AutofocusExposureTime).ToString(CultureInfo.CurrentCulture);
                    break;
                case 3:
                    FocalPower3 = ViewExecutorModule.StartAutofocus(selectedImage, _focalPower3.Value, pixelX, pixelY, pixelWidth, pixelHeight, LensSettleTime, AutofocusFocalPowerRangeMin, AutofocusFocalPowerRangeMax, FineSweepDelta, CoarseSweepDelta, AutofocusExposureTime).ToString(CultureInfo.CurrentCulture);
                    break;
            }
        });
    }

    /// <summary>
    /// Moves the scan mirror to the position corresponding to the clicked pixel.
    /// </summary>
    /// <param name="pixelX">The X pixel coordinate of the click.</param>
    /// <param name="pixelY">The Y pixel coordinate of the click.</param>
    /// <param name="pixelWidth">The width of the preview image in pixels.</param>
    /// <param name="pixelHeight">The height of the preview image in pixels.</param>
    /// <param name="quadrant">The quadrant (0–3) of the click.</param>
    public void MoveMirrorToClickedPosition(int pixelX, int pixelY, int pixelWidth, int pixelHeight, int quadrant)
    {
        ViewExecutorModule.MoveMirrorToClickedPosition(pixelX, pixelY, pixelWidth, pixelHeight, quadrant);
    }

    /// <summary>
    /// Changes the rectangle coordinates for the FOV preview.
    /// </summary>
    /// <param name="marginLeft">The new left margin.</param>
    /// <param name="marginTop">The new top margin.</param>
    /// <param name="image">The image index (0–3).</param>
    public void ChangeRectangleCoordinates(double marginLeft, double marginTop, int image)
    {
        ViewExecutorModule.ChangeRectangleCoordinates(marginLeft, marginTop, image);
    }
}
