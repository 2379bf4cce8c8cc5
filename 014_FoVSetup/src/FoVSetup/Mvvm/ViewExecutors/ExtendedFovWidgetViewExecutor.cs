using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FoVSetup.Holders;
using FoVSetup.Module;
using FoVSetup.Mvvm.Models;
using FoVSetup.Mvvm.Views;
using FoVSetup.Utils;
using FoVSetupSetup.Mvvm.ViewExecutors;
using GeneralAutofocusSetup.Services;
using GeneralModuleCore.Services;
using GeneralModuleUi.Holders;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GenICamModuleSdk.Device;
using LorsaLix;
using LorsaLix.Dtos;
using MrEModuleSdk.Devices.Mre2;
using MrEModuleSdk.Devices.Mre3;
using MrEModuleSdk.Dto;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using Unity;
using Localization = FoVSetup.Resources.Localization;
using Timer = System.Timers.Timer;

namespace FoVSetup.Mvvm.ViewExecutors;

/// <summary>
/// Steers the mirror over the four fields of view in turn: each field gets its mirror angles, focal
/// power and exposure, and after the mirror settle time the mirror camera's frames become that
/// field's live image until the time per image has passed. The wide camera shows where each field
/// lies.
/// </summary>
public class ExtendedFovWidgetViewExecutor : AbstractWidgetViewExecutor<ExtendedFovWidgetModel>,
    IExtendedFovWidgetViewExecutor
{
    private readonly object _deviceLock = new();
    private readonly object _autofocusLock = new();
    private Timer _imageTimer;
    private int _currentImage;
    private DateTime _settledAt = DateTime.MaxValue;
    private int _mirrorSettleTime = FovSetupConstants.MirrorSettleTime;
    private double? _defaultExposureTime;
    private (int Width, int Height) _wideImageSize;
    private (double Width, double Height) _displaySize;
    private FullScreenFovView _fullScreenView;
    private int _selectedMonitorIndex;

    private bool _isClickAutofocusEnabled;
    private int _lensSettleTime = FovSetupConstants.LensSettleTime;
    private float _autofocusFocalPowerRangeMin = FovSetupConstants.AutofocusFocalPowerRangeMin;
    private float _autofocusFocalPowerRangeMax = FovSetupConstants.AutofocusFocalPowerRangeMax;
    private float _fineSweepDelta = FovSetupConstants.FineSweepDelta;
    private float _coarseSweepDelta = FovSetupConstants.CoarseSweepDelta;
    private int _autofocusExposureTime = FovSetupConstants.AutofocusExposureTime;

    [Dependency]
    public IFovSetupControllerHolder ControllerHolder { private get; set; }

    [Dependency]
    public IAutofocusServiceManager AutofocusServiceManager { private get; set; }

    [Dependency]
    public IMirrorCalibrationConfigHolder ConfigHolder { private get; set; }

    [Dependency]
    public IPollingPauseManager PollingPauseManager { private get; set; }

    [Dependency]
    public IRequiredElectronicsHolder RequiredElectronicsHolder { private get; set; }

    private IFovSetupController Controller => ControllerHolder.GetController(WidgetId.ElectronicId);

    /// <summary>
    /// The mirror board of the setup: an MR-E-3 when one was resolved, else an MR-E-2.
    /// </summary>
    private IMrEDeviceController Mirror => (IMrEDeviceController)Controller.MrE3Controller ?? Controller.MrE2Controller;

    public override void PostConstructor()
    {
        Model = new ExtendedFovWidgetModel(
            [
                new ActionButtonContextMenuItem(Localization.ExtendedFov_Settings, FovSetupConstants.ActionMenuIdSettings),
                new ActionButtonContextMenuItem(Localization.ExtendedFov_FullScreen, FovSetupConstants.ActionMenuIdFullScreenMode),
                new ActionButtonContextMenuItem(Localization.ExtendedFov_LoadMirrorCalibrationJson,
                    FovSetupConstants.ActionMenuIdLoadMirrorCalibrationJson)
            ],
            null,
            new FovImage(FovSetupConstants.Image0.FocalPower, FovSetupConstants.Image0.AngleX, FovSetupConstants.Image0.AngleY, FovSetupConstants.Image0.Rotation),
            new FovImage(FovSetupConstants.Image1.FocalPower, FovSetupConstants.Image1.AngleX, FovSetupConstants.Image1.AngleY, FovSetupConstants.Image1.Rotation),
            new FovImage(FovSetupConstants.Image2.FocalPower, FovSetupConstants.Image2.AngleX, FovSetupConstants.Image2.AngleY, FovSetupConstants.Image2.Rotation),
            new FovImage(FovSetupConstants.Image3.FocalPower, FovSetupConstants.Image3.AngleX, FovSetupConstants.Image3.AngleY, FovSetupConstants.Image3.Rotation));

        _imageTimer = new Timer(FovSetupConstants.TimePerImage) { AutoReset = true };
        _imageTimer.Elapsed += (_, _) =>
        {
            if (!Model.AutofocusRunning)
                ShowImage((_currentImage + 1) % 4);
        };
    }

    /// <summary>
    /// Loads the stored calibration of this mirror on first open (defaults when there is none), hands
    /// the mirror to this widget alone, starts both cameras and the round over the four fields.
    /// </summary>
    public void WidgetOpen()
    {
        var controller = Controller;
        if (ConfigHolder.GetFoVSetupConfig() == null)
        {
            ConfigHolder.SetDefaultFoVSetupConfig();
            ConfigHolder.TryToLoadFoVSetupConfig(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                                                 FovSetupConstants.MirrorCalibrationLocalPath +
                                                 string.Format(FovSetupConstants.MirrorCalibrationConfigFilePath,
                                                     Mirror.GetProductSerialNumber()));
        }

        SetControlMode();
        controller.LensDriver.InitializeDriver();
        _defaultExposureTime = controller.MirrorCamera.GetExposureTime();

        controller.WideCamera.AddOnImageGrabEvent(OnWideImageGrab);
        controller.MirrorCamera.AddOnImageGrabEvent(OnMirrorImageGrab);
        StartAcquisition();
    }

    public void WidgetReopen()
    {
        SetControlMode();
        StartAcquisition();
    }

    public void WidgetClose()
    {
        _imageTimer.Stop();
        Controller.WideCamera.Stop();
        Controller.MirrorCamera.Stop();
    }

    private void StartAcquisition()
    {
        Controller.WideCamera.ContinuousShot();
        Controller.MirrorCamera.ContinuousShot();
        ShowImage(_currentImage);
        _imageTimer.Start();
    }

    /// <summary>
    /// External input to the mirror is switched off so that only this widget steers it.
    /// </summary>
    private void SetControlMode()
    {
        var mirror = Mirror;
        if (mirror is IMrE3DeviceController mrE3)
            mrE3.SetOperationMode(EOperationMode.POSITION_CONTROL);
        else
        {
            mirror.ChangeActiveControlModeStageSystem(EMrEControlModeSystems.AngleControlMode, EAxis.X);
            mirror.ChangeActiveControlModeStageSystem(EMrEControlModeSystems.AngleControlMode, EAxis.Y);
        }

        mirror.ChangeActiveInputStageSystem(EAxis.X, EmrEInputStageSystems.Disabled);
        mirror.ChangeActiveInputStageSystem(EAxis.Y, EmrEInputStageSystems.Disabled);
    }

    private FovImage GetImage(int image) => image switch
    {
        0 => Model.Image0,
        1 => Model.Image1,
        2 => Model.Image2,
        3 => Model.Image3,
        _ => throw new ArgumentOutOfRangeException(nameof(image))
    };

    /// <summary>
    /// Makes the given field the active one: mirror, lens and exposure are set to its values, and its
    /// live image takes frames again once the mirror has settled.
    /// </summary>
    private void ShowImage(int image)
    {
        lock (_deviceLock)
        {
            var controller = Controller;
            var fovImage = GetImage(image);
            _currentImage = image;
            _settledAt = DateTime.Now.AddMilliseconds(_mirrorSettleTime);
            Mirror.WriteInputSignalAngle(EAxis.X, fovImage.AngleX);
            Mirror.WriteInputSignalAngle(EAxis.Y, fovImage.AngleY);
            controller.LensDriver.SetDiopter(fovImage.FocalPower);
            double? exposure = fovImage.ExposureTimeIsEnabled ? fovImage.ExposureTime : _defaultExposureTime;
            if (exposure is > 0)
                controller.MirrorCamera.SetExposureTime(exposure.Value);
        }
    }

    private void OnWideImageGrab(Mat frame)
    {
        var bitmapSource = LorsaLixConstants.ImageSourceFromBitmap(frame.ToBitmap());
        bitmapSource.Freeze();
        // The rectangles follow a change of the frame size or of the displayed size.
        if (_wideImageSize != (frame.Width, frame.Height) ||
            _displaySize != (Model.WideImagePixelWidth, Model.WideImagePixelHeight))
        {
            _wideImageSize = (frame.Width, frame.Height);
            _displaySize = (Model.WideImagePixelWidth, Model.WideImagePixelHeight);
            UpdateRectangles();
        }

        Model.WideImage = bitmapSource;
        PropagateModelChange(Model);
        _fullScreenView?.UpdateLiveImageSource(5, bitmapSource);
    }

    /// <summary>
    /// Frames taken while the mirror is still moving or while an autofocus runs are dropped; the
    /// others are turned by the field's rotation and shown as its live image.
    /// </summary>
    private void OnMirrorImageGrab(Mat frame)
    {
        if (Model.AutofocusRunning || DateTime.Now < _settledAt)
            return;

        int image = _currentImage;
        var fovImage = GetImage(image);
        using var rotated = MirrorHelperFunctions.RotateMat(frame, fovImage.Rotation);
        var bitmapSource = LorsaLixConstants.ImageSourceFromBitmap(rotated.ToBitmap());
        bitmapSource.Freeze();
        fovImage.LiveViewImage = bitmapSource;
        PropagateModelChange(Model);
        _fullScreenView?.UpdateLiveImageSource(image, bitmapSource);
    }

    public (float focalPowerMinimum, float focalPowerMaximum) GetFocalPowerMinimumMaximum()
    {
        return Controller.LensDriver.ReadMinimumMaximumFocalPower();
    }

    public float GetExposureTimeMin() => (float)(Controller.MirrorCamera.GetExposureTimeMin() ?? 0);

    public float GetExposureTimeMax() => (float)(Controller.MirrorCamera.GetExposureTimeMax() ?? 0);

    public float GetExposureTime() => (float)(Controller.MirrorCamera.GetExposureTime() ?? 0);

    /// <summary>
    /// Stores a field's value; the devices follow at once when that field is the active one. Invalid
    /// values are not taken.
    /// </summary>
    public Task ChangeValueInDeviceAsync(int position, EFoVParameters parameter, float value, bool valid)
    {
        if (!valid || float.IsNaN(value))
            return Task.CompletedTask;

        return Task.Run(() =>
        {
            var fovImage = GetImage(position);
            switch (parameter)
            {
                case EFoVParameters.AngleX:
                    fovImage.AngleX = value;
                    break;
                case EFoVParameters.AngleY:
                    fovImage.AngleY = value;
                    break;
                case EFoVParameters.Rotation:
                    fovImage.Rotation = value;
                    break;
                case EFoVParameters.FocalPower:
                    fovImage.FocalPower = value;
                    break;
                case EFoVParameters.ExposureTime:
                    fovImage.ExposureTime = (int)value;
                    break;
            }

            if (position == _currentImage && !Model.AutofocusRunning)
                ShowImage(position);
            if (parameter is EFoVParameters.AngleX or EFoVParameters.AngleY)
                UpdateRectangle(position);
            PropagateModelChange(Model);
        });
    }

    public void SetExposureTimeEnabled(int image, bool enabled)
    {
        GetImage(image).ExposureTimeIsEnabled = enabled;
        if (image == _currentImage && !Model.AutofocusRunning)
            ShowImage(image);
        PropagateModelChange(Model);
    }

    public void SetTimePerImage(float value)
    {
        if (float.IsNaN(value))
            return;
        _imageTimer.Interval = Math.Clamp(value, FovSetupConstants.TimePerImageMin, FovSetupConstants.TimePerImageMax);
    }

    public void SetMirrorSettleTime(int mirrorSettleTime)
    {
        _mirrorSettleTime = mirrorSettleTime;
    }

    public void ToggleSettings(bool open)
    {
        Model.SettingsOpen = open;
        PropagateModelChange(Model);
    }

    public void SetAutofocusParameters(bool isClickAutofocusEnabled, int lensSettleTime, double autofocusFocalPowerRangeMin,
        double autofocusFocalPowerRangeMax, double fineSweepDelta, double coarseSweepDelta, int autofocusExposureTime)
    {
        _isClickAutofocusEnabled = isClickAutofocusEnabled;
        _lensSettleTime = lensSettleTime;
        _autofocusFocalPowerRangeMin = (float)autofocusFocalPowerRangeMin;
        _autofocusFocalPowerRangeMax = (float)autofocusFocalPowerRangeMax;
        _fineSweepDelta = (float)fineSweepDelta;
        _coarseSweepDelta = (float)coarseSweepDelta;
        _autofocusExposureTime = autofocusExposureTime;
    }

    public void ResetPixelSize()
    {
        Controller.MirrorCamera.ResetPixelSizeAndOffset();
    }

    /// <summary>
    /// Points the clicked field (quadrant) at the clicked pixel of the wide image: the pixel goes
    /// through the wide camera calibration to the mirror angles, and that field becomes the active one.
    /// </summary>
    public void MoveMirrorToClickedPosition(int pixelX, int pixelY, int pixelWidth, int pixelHeight, int imageQuadrant)
    {
        var (xT, yT) = MirrorHelperFunctions.GetCoordinates(pixelX, pixelY, ConfigHolder);
        var (xM, yM) = MirrorHelperFunctions.GetMirrorCoordinates(xT, yT);
        var fovImage = GetImage(imageQuadrant);
        fovImage.AngleX = (float)Math.Clamp(xM, FovSetupConstants.AngleMin, FovSetupConstants.AngleMax);
        fovImage.AngleY = (float)Math.Clamp(yM, FovSetupConstants.AngleMin, FovSetupConstants.AngleMax);

        double scale = GetDisplayScale();
        SetRectangle(imageQuadrant, GetRectangle(imageQuadrant).Left, GetRectangle(imageQuadrant).Top,
            pixelWidth * scale, pixelHeight * scale);

        _imageTimer.Stop();
        ShowImage(imageQuadrant);
        if (!Model.AutofocusRunning)
            _imageTimer.Start();
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Runs the contrast autofocus of the mirror camera on the given field and region; zero
    /// arguments take the values of the settings. Returns the best focal power, or the current one
    /// when the autofocus fails.
    /// </summary>
    public float StartAutofocus(int selectedImage, float currentFocalPower, int pixelX, int pixelY, int pixelWidth,
        int pixelHeight, int lensSettleTime = 0, float focalPowerMin = 0, float focalPowerMax = 0, float fineSweepDelta = 0,
        float coarseSweepDelta = 0, int autofocusExposureTime = 0)
    {
        lock (_autofocusLock)
        {
            if (Model.AutofocusRunning)
                return currentFocalPower;
            Model.AutofocusRunning = true;
        }

        PropagateModelChange(Model);
        var controller = Controller;
        var camera = controller.MirrorCamera;
        var requiredElectronics = RequiredElectronicsHolder.GetRequiredElectronics() ?? new List<EntityId>();
        foreach (var electronicId in requiredElectronics)
            PollingPauseManager.PausePolling(electronicId);
        try
        {
            ShowImage(selectedImage);
            Thread.Sleep(_mirrorSettleTime);
            int exposureTime = autofocusExposureTime != 0 ? autofocusExposureTime : _autofocusExposureTime;
            if (exposureTime > 0)
                camera.SetExposureTime(exposureTime);

            float bestFocus = AutofocusServiceManager.Autofocus(new AutofocusParameters(camera, controller.LensDriver,
                camera.GetMatImage, pixelX, pixelY, pixelWidth, pixelHeight,
                value => controller.LensDriver.SetDiopter(value),
                lensSettleTime != 0 ? lensSettleTime : _lensSettleTime,
                focalPowerMin != 0 ? focalPowerMin : _autofocusFocalPowerRangeMin,
                focalPowerMax != 0 ? focalPowerMax : _autofocusFocalPowerRangeMax,
                fineSweepDelta != 0 ? fineSweepDelta : _fineSweepDelta,
                coarseSweepDelta != 0 ? coarseSweepDelta : _coarseSweepDelta)).BestFocus;
            GetImage(selectedImage).FocalPower = bestFocus;
            return bestFocus;
        }
        catch (Exception ex)
        {
            ShowNotification(ex.Message, ENotificationType.Fail);
            return currentFocalPower;
        }
        finally
        {
            camera.ResetPixelSizeAndOffset();
            camera.ContinuousShot();
            foreach (var electronicId in requiredElectronics)
                PollingPauseManager.RestartPolling(electronicId);
            Model.AutofocusRunning = false;
            ShowImage(_currentImage);
            PropagateModelChange(Model);
        }
    }

    public void ExecuteAutomaticWhiteBalance()
    {
        foreach (var camera in new[] { Controller.WideCamera, Controller.MirrorCamera })
        {
            if (camera.IsWhiteBalanceSupported())
                camera.SetBalanceWhiteAuto(ECameraSettingOption.Once);
        }
    }

    public void ChangeRectangleCoordinates(double marginLeft, double marginTop, int image)
    {
        var rectangle = GetRectangle(image);
        SetRectangle(image, marginLeft, marginTop, rectangle.Width, rectangle.Height);
        PropagateModelChange(Model);
    }

    /// <summary>
    /// The field's rectangle on the displayed wide image, with the displayed image size it refers to.
    /// </summary>
    public (double left, double top, double width, double height, double imageWidth, double imageHeight) GetRectangleParams(int image)
    {
        var rectangle = GetRectangle(image);
        return (rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height, Model.WideImagePixelWidth,
            Model.WideImagePixelHeight);
    }

    public IReadOnlyList<string> GetAvailableFullScreenMonitors()
    {
        return System.Windows.Forms.Screen.AllScreens
            .Select((screen, index) => $"{index + 1}: {screen.DeviceName} ({screen.Bounds.Width}x{screen.Bounds.Height})")
            .ToList();
    }

    public int GetSelectedFullScreenMonitorIndex() => _selectedMonitorIndex;

    public void SetSelectedFullScreenMonitorIndex(int monitorIndex)
    {
        _selectedMonitorIndex = monitorIndex;
    }

    public override void ExecuteMenuItem(int actionItemId)
    {
        switch (actionItemId)
        {
            case FovSetupConstants.ActionMenuIdSettings:
                ToggleSettings(!Model.SettingsOpen);
                break;
            case FovSetupConstants.ActionMenuIdFullScreenMode:
                OpenFullScreen();
                break;
            case FovSetupConstants.ActionMenuIdLoadMirrorCalibrationJson:
                LoadMirrorCalibrationJson();
                break;
        }
    }

    private void OpenFullScreen()
    {
        _fullScreenView = new FullScreenFovView { DataContext = this };
        _fullScreenView.SetMonitor(_selectedMonitorIndex);
        _fullScreenView.ShowDialog();
        _fullScreenView = null;
    }

    private void LoadMirrorCalibrationJson()
    {
        var dialog = new Microsoft.Win32.OpenFileDialog { DefaultExt = ".json", Filter = "Json-Files (.json)|*.json" };
        if (dialog.ShowDialog() != true)
            return;

        if (ConfigHolder.TryToLoadFoVSetupConfig(dialog.FileName))
        {
            ConfigHolder.SaveFoVSetupConfigIntoFile(Mirror.GetProductSerialNumber());
            UpdateRectangles();
            PropagateModelChange(Model);
            ShowNotification(Localization.ConfigLoaded, ENotificationType.Success);
        }
        else
            ShowNotification(Localization.ConfigFailed, ENotificationType.Fail);
    }

    /// <summary>
    /// Ratio of the displayed wide image to its pixels (the view letterboxes it uniformly).
    /// </summary>
    private double GetDisplayScale()
    {
        if (_wideImageSize.Width == 0 || _wideImageSize.Height == 0)
            return 1;
        return Math.Min(Model.WideImagePixelWidth / _wideImageSize.Width, Model.WideImagePixelHeight / _wideImageSize.Height);
    }

    private void UpdateRectangles()
    {
        for (int image = 0; image < 4; image++)
            UpdateRectangle(image);
    }

    /// <summary>
    /// Places the field's rectangle where its mirror angles point on the wide image, one eighth of
    /// the image in size like the click region.
    /// </summary>
    private void UpdateRectangle(int image)
    {
        if (ConfigHolder.GetFoVSetupConfig() == null || _wideImageSize.Width == 0 || _wideImageSize.Height == 0)
            return;

        var fovImage = GetImage(image);
        var (pixelX, pixelY) = MirrorHelperFunctions.MirrorToPixel(fovImage.AngleX, fovImage.AngleY, ConfigHolder);
        double pixelWidth = _wideImageSize.Width / 8;
        double pixelHeight = _wideImageSize.Height / 8;
        var (left, top) = MirrorHelperFunctions.MapOriginalToUniform(pixelX - pixelWidth / 2, pixelY - pixelHeight / 2,
            _wideImageSize.Width, _wideImageSize.Height, Model.WideImagePixelWidth, Model.WideImagePixelHeight);
        double scale = GetDisplayScale();
        SetRectangle(image, left, top, pixelWidth * scale, pixelHeight * scale);
    }

    private (double Left, double Top, double Width, double Height) GetRectangle(int image) => image switch
    {
        0 => (Model.WideFov0Left, Model.WideFov0Top, Model.WideFov0Width, Model.WideFov0Height),
        1 => (Model.WideFov1Left, Model.WideFov1Top, Model.WideFov1Width, Model.WideFov1Height),
        2 => (Model.WideFov2Left, Model.WideFov2Top, Model.WideFov2Width, Model.WideFov2Height),
        3 => (Model.WideFov3Left, Model.WideFov3Top, Model.WideFov3Width, Model.WideFov3Height),
        _ => throw new ArgumentOutOfRangeException(nameof(image))
    };

    private void SetRectangle(int image, double left, double top, double width, double height)
    {
        switch (image)
        {
            case 0:
                (Model.WideFov0Left, Model.WideFov0Top, Model.WideFov0Width, Model.WideFov0Height) = (left, top, width, height);
                break;
            case 1:
                (Model.WideFov1Left, Model.WideFov1Top, Model.WideFov1Width, Model.WideFov1Height) = (left, top, width, height);
                break;
            case 2:
                (Model.WideFov2Left, Model.WideFov2Top, Model.WideFov2Width, Model.WideFov2Height) = (left, top, width, height);
                break;
            case 3:
                (Model.WideFov3Left, Model.WideFov3Top, Model.WideFov3Width, Model.WideFov3Height) = (left, top, width, height);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(image));
        }
    }
}
