/*
 * Tracks faces with a movable mirror and shows two live camera views. Wide-camera frames are
 * displayed and, when detection is on, copied to a background UltraFace detector; its face
 * rectangles are drawn on later frames and steer the mirror toward the face nearest the last one.
 * A target pixel, from a face or a click, is undistorted with the stored camera matrix, offset,
 * turned into a mirror normal through 45-degree geometry and written as X and Y input angles; that
 * geometry also gives the angle used to rotate and crop the mirror-camera view. Focus comes from
 * face height or from an autofocus sweep on a worker thread, guarded by _started. WidgetOpen must
 * run before the other widget calls, and a click pauses tracking for five seconds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using FaceDetectionSetup.Holders;
using FaceDetectionSetup.Mvvm.Models;
using FaceDetectionSetup.Mvvm.ViewModels;
using FaceDetectionSetup.Mvvm.Views;
using FaceDetectionSetup.Module;
using FaceDetectionSetup.Resources;
using FaceDetectionSetup.Utils;
using GeneralAutofocusSetup.Device;
using GeneralAutofocusSetup.Services;
using GeneralModuleCore.Services;
using GeneralModuleUi.Holders;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Services;
using GenICamModuleSdk.Device;
using MrEModuleSdk.Devices.Mre2;
using MrEModuleSdk.Devices.Mre3;
using MrEModuleSdk.Dto;
using NcnnDotNet;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using LorsaLix;
using LorsaLix.Dtos;
using UltraFaceDotNet;
using Unity;
using Mat = OpenCvSharp.Mat;
using Point = OpenCvSharp.Point;
using Rect = OpenCvSharp.Rect;
using Size = OpenCvSharp.Size;
using Timer = System.Timers.Timer;
using Localization = FaceDetectionSetup.Resources.Localization;
using Window = System.Windows.Window;

namespace FaceDetectionSetup.Mvvm.ViewExecutors;

public class FaceDetectionWidgetViewExecutor : AbstractWidgetViewExecutor<FaceDetectionWidgetModel>,
    IFaceDetectionWidgetViewExecutor
{
    /// <summary>
    /// Outline, in wide-camera pixels, of the region a click or face centre must lie in when the
    /// camera is not GenICam; GenICam targets skip this test. The vertex (1716.8083, 543.56494)
    /// appears twice in a row, adding a zero-length edge that leaves the region unchanged.
    /// </summary>
    private static readonly PointF[] AreaLimitPolygon =
        // 1920x1080
        [
            new PointF(623.8895f, 0f),
            new PointF(1044.2968f, 0f),
            new PointF(1142.5212f, 11.879768f),
            new PointF(1234.754f, 49.920395f),
            new PointF(1319.9475f, 93.7105f),
            new PointF(1397.3066f, 141.33983f),
            new PointF(1466.2698f, 191.03358f),
            new PointF(1526.5197f, 241.21072f),
            new PointF(1578.001f, 290.5567f),
            new PointF(1620.9022f, 338.1051f),
            new PointF(1655.5664f, 383.30444f),
            new PointF(1682.3422f, 426.03787f),
            new PointF(1701.4504f, 466.57947f),
            new PointF(1712.9501f, 505.5012f),
            new PointF(1716.8083f, 543.56494f),
            new PointF(1716.8083f, 543.56494f),
            new PointF(1712.9991f, 581.6231f),
            new PointF(1701.546f, 620.52936f),
            new PointF(1682.4794f, 661.0486f),
            new PointF(1655.7383f, 703.7569f),
            new PointF(1621.1007f, 748.9327f),
            new PointF(1578.2173f, 796.46265f),
            new PointF(1526.7444f, 845.79803f),
            new PointF(1466.4932f, 895.974f),
            new PointF(1397.5188f, 945.6765f),
            new PointF(1320.1381f, 993.32416f),
            new PointF(1234.9125f, 1037.1412f),
            new PointF(1142.6368f, 1075.2158f),
            new PointF(1044.3593f, 1080f),
            new PointF(623.6678f, 1080f),
            new PointF(522.8177f, 1077.4412f),
            new PointF(429.07935f, 1027.8219f),
            new PointF(345.23572f, 963.551f),
            new PointF(273.9502f, 885.96985f),
            new PointF(217.71948f, 797.04565f),
            new PointF(178.77328f, 699.36975f),
            new PointF(158.85182f, 596.13544f),
            new PointF(158.91943f, 490.99695f),
            new PointF(178.96567f, 387.78177f),
            new PointF(218.00806f, 290.13864f),
            new PointF(274.29547f, 201.25182f),
            new PointF(345.59595f, 123.703224f),
            new PointF(429.41766f, 59.45317f),
            new PointF(523.1064f, 9.839345f)
        ];

    /// <summary>
    /// Lock object that guards only _started, so the autofocus test-and-set and its release cannot
    /// interleave.
    /// </summary>
    private readonly object _autofocus = new();
    /// <summary>
    /// True when no detection task is pending. DetectFaces clears it before starting a task and the
    /// task sets it back, so frames that arrive meanwhile are only drawn, not detected.
    /// </summary>
    private bool _detectable = true;
    /// <summary>
    /// Face tracking may move the mirror only while this is true. A click clears it, and the
    /// one-shot timer sets it again five seconds later.
    /// </summary>
    private bool _isMoveToFaceEnabled = true;
    /// <summary>
    /// Centre of the last face the mirror was sent to. The value (-101, -101) means none, which
    /// makes the next detection take the first face instead of the nearest one; a failed autofocus
    /// resets it to that value.
    /// </summary>
    private (int x, int y) _lastFace = (-101, -101);
    /// <summary>
    /// Face centre at which tracking last asked for autofocus. From (-101, -101), a first face at
    /// (0, 0) is about 142.8 px away, which is over the 100 px limit, so it triggers autofocus.
    /// </summary>
    private (int x, int y) _lastFaceAutofocus = (-101, -101);
    /// <summary>
    /// Latest detection boxes in wide-frame pixels. The detector task replaces the whole array, and
    /// readers take a lock on it to draw the boxes and to pick a target.
    /// </summary>
    private Rect[] _faces = [];
    /// <summary>
    /// Display rotation in degrees for the most recent mirror target, computed in
    /// GetMirrorCoordinates. It is copied to _rotationAngle only once the move, or the autofocus
    /// sweep, is done.
    /// </summary>
    private double _nextRotationAngle;
    /// <summary>
    /// Rotation in degrees applied to mirror-camera frames by OnMirrorImageGrab. It is set to 0
    /// while an autofocus sweep runs.
    /// </summary>
    private double _rotationAngle;
    /// <summary>
    /// True while an autofocus sweep runs. It blocks both a second autofocus and the start of new
    /// face detections.
    /// </summary>
    private bool _started;
    /// <summary>
    /// Face detector shared by detection tasks, which lock on it. SetFaceDetectionModel replaces
    /// it.
    /// </summary>
    private UltraFace? _ultraFace;
    /// <summary>
    /// One-shot five-second timer that lifts the pause on face tracking after a click.
    /// </summary>
    private Timer? _userTimer;

    /// <summary>
    /// These properties are filled by Unity property injection. They stay null until the container
    /// has built the object and are used from PostConstructor onward.
    /// </summary>
    [Dependency]
    public IFaceDetectionSetupControllerHolder ControllerHolder { private get; set; }

    [Dependency]
    public IAutofocusBasicCamServiceManager AutofocusServiceManager { private get; set; }

    [Dependency]
    public IAutofocusServiceManager AutofocusGenICamServiceManager { private get; set; }

    [Dependency]
    public IConvertManager ConvertManager { get; set; }

    [Dependency]
    public IFileHandlerManager FileHandlerManager { private get; set; }

    [Dependency]
    public IPollingPauseManager PollingPauseManager { private get; set; }

    [Dependency]
    public IRequiredElectronicsHolder RequiredElectronicsHolder { private get; set; }

    [Dependency]
    public IFaceDetectionSettingsHolder ConfigHolder { private get; set; }

    public override void PostConstructor()
    {
        // The model carries the two context-menu entries. Their ids are dispatched in
        // ExecuteMenuItem.
        Model = new FaceDetectionWidgetModel([
            new ActionButtonContextMenuItem(Localization.LoadCalibrationJson, FaceDetectionSetupConstants.LoadCalibrationJson),
            new ActionButtonContextMenuItem(Localization.ResetDefaultConfig, FaceDetectionSetupConstants.ResetDefaultConfig)
        ]);

        // With AutoReset off the timer fires once per Start, so each click arms exactly one
        // re-enable.
        _userTimer = new Timer(5000);
        _userTimer.Elapsed += UserTimerElapsed;
        _userTimer.AutoReset = false;

        // The ncnn native library is loaded before UltraFace.Create builds the default model,
        // which is model 0 (RFB-320).
        NcnnNativeLibraryLoader.EnsureLoaded();

        var ultraFaceParameter = CreateUltraFaceParameter();
        _ultraFace = UltraFace.Create(ultraFaceParameter);
    }

    /// <summary>
    /// Model 0 picks the RFB-320 files, and any other number picks the slim_320 files; both paths
    /// are relative to the application directory. The network input is 320 by 240 on one thread,
    /// with a score threshold of 0.7.
    /// </summary>
    private static UltraFaceParameter CreateUltraFaceParameter(int selectedModel = 0)
    {
        return new UltraFaceParameter
        {
            BinFilePath = Path.Combine(AppContext.BaseDirectory, selectedModel == 0 ? "Modules\\FaceDetectionSetup\\Resources\\RFB-320.bin" : "Modules\\FaceDetectionSetup\\Resources\\slim_320.bin"),
            ParamFilePath = Path.Combine(AppContext.BaseDirectory, selectedModel == 0 ? "Modules\\FaceDetectionSetup\\Resources\\RFB-320.param" : "Modules\\FaceDetectionSetup\\Resources\\slim_320.param"),
            InputWidth = 320,
            InputLength = 240,
            NumThread = 1,
            ScoreThreshold = 0.7f
        };
    }

    public void SetFaceDetectionModel()
    {
        // Holding the current detector's lock keeps DetectFaceAlgorithm from running a detection
        // on the object being disposed.
        lock (_ultraFace)
        {
            // When detection is off, OnImageGrab never calls DetectFaces, so the detector can be
            // swapped directly.
            if (!Model.FaceDetectionEnabled)
            {
                _ultraFace!.Dispose();
                NcnnNativeLibraryLoader.EnsureLoaded();
                var ultraFaceParameter1 = CreateUltraFaceParameter(ConfigHolder.GetSelectedFaceDetectionModel());
                _ultraFace = UltraFace.Create(ultraFaceParameter1);
            }
            else
            {
                // Detection is switched off around the swap so live frames bypass DetectFaces,
                // then switched back on with the new model.
                SetFaceDetectionEnabled(false);
                _ultraFace!.Dispose();
                NcnnNativeLibraryLoader.EnsureLoaded();
                var ultraFaceParameter1 = CreateUltraFaceParameter(ConfigHolder.GetSelectedFaceDetectionModel());
                _ultraFace = UltraFace.Create(ultraFaceParameter1);
                SetFaceDetectionEnabled(true);
            }
        }
    }

    /// <summary>
    /// Opens a modal full-screen window bound to the same view model, on the monitor of the active
    /// window. ShowDialog blocks until that window closes.
    /// </summary>
    public void OpenFullScreen(FaceDetectionWidgetViewModel model)
    {
        var faceDetectionFullScreen = new FaceDetectionFullScreen
        {
            DataContext = model
        };
        faceDetectionFullScreen.SetMonitor(GetActiveMonitorIndex());
        faceDetectionFullScreen.ShowDialog();
    }

    /// <summary>
    /// Returns index 0 when there are no screens, no application or window, or when the window's
    /// screen is not found in AllScreens. The active window is the first WPF window with IsActive
    /// set, falling back to the main window; screens are matched by DeviceName.
    /// </summary>
    private static int GetActiveMonitorIndex()
    {
        var allScreens = System.Windows.Forms.Screen.AllScreens;
        if (allScreens.Length == 0) return 0;

        var activeWindow = Application.Current?.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive)
                           ?? Application.Current?.MainWindow;

        if (activeWindow == null) return 0;

        var hwnd = new WindowInteropHelper(activeWindow).Handle;
        var activeScreen = System.Windows.Forms.Screen.FromHandle(hwnd);

        var index = Array.FindIndex(allScreens, screen => screen.DeviceName == activeScreen.DeviceName);
        return index >= 0 ? index : 0;
    }

    /// <summary>
    /// System.Timers raises this on a thread-pool thread. Setting the flag lets the next detection
    /// result move the mirror again.
    /// </summary>
    private void UserTimerElapsed(object? sender, ElapsedEventArgs e)
    {
        _isMoveToFaceEnabled = true;
    }

    public override void ExecuteMenuItem(int actionItemId)
    {
        // The controller is fetched once for the whole switch; the reset branch also uses its MrE
        // controller type to choose the defaults.
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        switch (actionItemId)
        {
            case FaceDetectionSetupConstants.LoadCameraMatrixId:
                LoadMatrix();
                break;
            case FaceDetectionSetupConstants.LoadAutofocusCalibrationId:
                LoadAutofocusParameters();
                break;
            case FaceDetectionSetupConstants.LoadCalibrationJson:
                LoadCalibrationJson();
                break;
            case FaceDetectionSetupConstants.ResetDefaultConfig:
                // The order matters: write the defaults (chosen by the GenICam flag and by whether
                // the device is MrE3), notify, push them to the hardware, then save them under the
                // product serial number.
                ConfigHolder.SetDefaultFaceDetectionConfig(Model.IsGenIcam, controller.MrEController is IMrE3DeviceController);
                InvokeSharedEvent((long)SharedEvents.FaceDetectionSetupChanged);
                ReloadNewFaceDetectionConfig(ControllerHolder.GetController(WidgetId.ElectronicId));
                ConfigHolder.SaveFaceDetectionConfigIntoFile(
                    controller.MrEController.GetProductSerialNumber());
                break;
        }
    }

    /// <summary>
    /// An empty or cancelled file choice simply ends in the failure notification, if
    /// TryToLoadFaceDetectionConfig rejects it. On success the new values are first pushed to the
    /// cameras and mirror, then saved under the product serial number, the number WidgetOpen uses
    /// to build its load path.
    /// </summary>
    private void LoadCalibrationJson()
    {
        var filePath = FileHandlerManager!.GetFilePathWithOpenFileDialog(".json", "Json-Files (.json)|*.json");
        if (ConfigHolder!.TryToLoadFaceDetectionConfig(filePath))
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            ReloadNewFaceDetectionConfig(controller);

            ShowNotification(Localization.ConfigLoaded, ENotificationType.SUCCESS);

            ConfigHolder.SaveFaceDetectionConfigIntoFile(
                controller.MrEController.GetProductSerialNumber());
        }
        else
            ShowNotification(Localization.ConfigFailed, ENotificationType.FAIL);
    }

    /// <summary>
    /// Autofocus settings are read from the config at the start of each sweep, so nothing is pushed
    /// to hardware here. Saving and notifying are enough for the next sweep to use them.
    /// </summary>
    private void LoadAutofocusParameters()
    {
        var filePath = FileHandlerManager!.GetFilePathWithOpenFileDialog(".csv", "Comma-separated values (.csv)|*.csv");
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        if (ConfigHolder!.TryToLoadAutofocusParameters(filePath))
        {
            ShowNotification(Localization.AutofocusParamtersSuccess, ENotificationType.SUCCESS);
            ConfigHolder.SaveFaceDetectionConfigIntoFile(
                controller.MrEController.GetProductSerialNumber());
            InvokeSharedEvent((long)SharedEvents.FaceDetectionSetupChanged);
        }
        else
            ShowNotification(Localization.AutofocusParamtersFailed, ENotificationType.FAIL);
    }

    /// <summary>
    /// Loads a camera matrix from CSV into the config. On success it saves under the product serial
    /// number and raises the shared change event; there is no hardware push.
    /// </summary>
    private void LoadMatrix()
    {
        var filePath = FileHandlerManager!.GetFilePathWithOpenFileDialog(".csv", "Comma-separated values (.csv)|*.csv");
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        if (ConfigHolder!.TryToLoadMatrix(filePath))
        {
            ShowNotification(Localization.CalibrationLoadedSuccess, ENotificationType.SUCCESS);
            ConfigHolder.SaveFaceDetectionConfigIntoFile(controller.MrEController.GetProductSerialNumber());
            InvokeSharedEvent((long)SharedEvents.FaceDetectionSetupChanged);
        }
        else
            ShowNotification(Localization.CalibrationLoadedFailed, ENotificationType.FAIL);
    }

    /// <summary>
    /// Entry point when the widget opens. It records whether the cameras are GenICam, makes sure a
    /// config exists, pushes it to the devices, registers both frame handlers and starts the
    /// cameras, sets the mirror control mode, and finally disables the X and Y input stage systems.
    /// WidgetReopen restarts the cameras without registering the handlers again.
    /// </summary>
    public void WidgetOpen()
    {
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        Model.IsGenIcam = controller.IsGenICam();
        PropagateModelChange(Model);

        if (ConfigHolder.GetFaceDetectionConfig() == null)
        {
            // Defaults are written first. The file saved for this serial number, if it loads,
            // replaces them; if it does not, the defaults stay in use.
            ConfigHolder.SetDefaultFaceDetectionConfig(Model.IsGenIcam, controller.MrEController is IMrE3DeviceController);
            var productSerialNumber = controller.MrEController.GetProductSerialNumber();
            // The path is built from the ApplicationData folder, then CalibrationLocalPath, then
            // the file name formatted with the serial number.
            ConfigHolder.TryToLoadFaceDetectionConfig(Environment.GetFolderPath(Environment.SpecialFolder
                .ApplicationData) + FaceDetectionSetupConstants.CalibrationLocalPath +
                                                      string.Format(FaceDetectionSetupConstants
                                                          .FaceDetectionCalibrationFilePath, productSerialNumber));
        }


        ReloadNewFaceDetectionConfig(controller);

        // Handlers are added before Start so the first grabbed frames are already processed.
        controller.WideCamera.AddOnImageGrabbed(OnImageGrab);
        controller.WideCamera.Start();

        controller.MirrorCamera.AddOnImageGrabbed(OnMirrorImageGrab);
        controller.MirrorCamera.Start();

        // This runs after ReloadNewFaceDetectionConfig, so on MrE3 devices the fixed gains written
        // in SetControlMode replace the config gains.
        SetControlMode(controller);

        controller.MrEController.ChangeActiveInputStageSystem(EAxis.X, EmrEInputStageSystems.Disabled);
        controller.MrEController.ChangeActiveInputStageSystem(EAxis.Y, EmrEInputStageSystems.Disabled);
    }

    /// <summary>
    /// Pushes the current config to the devices: PID gains, camera exposure, then the matrix and
    /// distortion Mats used by GetCoordinates. It then refreshes the view and notifies.
    /// SetCameraCalibration also raises the change event, so it fires twice per reload.
    /// </summary>
    private void ReloadNewFaceDetectionConfig(IFaceDetectionSetupController controller)
    {
        SetPidParameters(controller);
        SetCameraParameters(controller);
        SetCameraCalibration();
        PropagateModelChange(Model);
        InvokeSharedEvent((long)SharedEvents.FaceDetectionSetupChanged);
    }

    private void SetCameraParameters(IFaceDetectionSetupController controller)
    {
        var exposure = ConfigHolder.GetFaceDetectionConfig().CameraCalibration.ExposureTime;
        // One exposure value must fit both cameras' ranges. For example, a config value of 80000
        // with one camera's maximum at 60000 makes both cameras use 50000.
        if (exposure < controller.WideCamera.GetGenICamDeviceController().GetExposureTimeMin() ||
            exposure < controller.MirrorCamera.GetGenICamDeviceController().GetExposureTimeMin() ||
            exposure > controller.WideCamera.GetGenICamDeviceController().GetExposureTimeMax() ||
            exposure > controller.MirrorCamera.GetGenICamDeviceController().GetExposureTimeMax())
            exposure = 50000;

        // Auto exposure is switched off before the value is written, so the fixed exposure is not
        // overridden.
        controller.WideCamera.GetGenICamDeviceController().SetAutoExposure(ECameraSettingOption.Off);
        controller.WideCamera.GetGenICamDeviceController().SetExposureTime(exposure);

        controller.MirrorCamera.GetGenICamDeviceController().SetAutoExposure(ECameraSettingOption.Off);
        controller.MirrorCamera.GetGenICamDeviceController().SetExposureTime(exposure);

        // White balance stays automatic and continuous on both cameras.
        controller.WideCamera.GetGenICamDeviceController().SetBalanceWhiteAuto(ECameraSettingOption.Continuous);
        controller.MirrorCamera.GetGenICamDeviceController().SetBalanceWhiteAuto(ECameraSettingOption.Continuous);
    }

    private void SetCameraCalibration()
    {
        // Mtx is read as nine doubles in a 3x3 row-major matrix and Dist as five doubles in one
        // row. These Mats are what GetCoordinates passes to UndistortPoints.
        ConfigHolder.SetMtx(Mat.FromPixelData(3, 3, MatType.CV_64F,
            ConfigHolder.GetFaceDetectionConfig().CameraCalibration.Mtx));
        ConfigHolder.SetDist(Mat.FromPixelData(1, 5, MatType.CV_64F,
            ConfigHolder.GetFaceDetectionConfig().CameraCalibration.Dist));
        InvokeSharedEvent((long)SharedEvents.FaceDetectionSetupChanged);
    }

    private void SetPidParameters(IFaceDetectionSetupController controller)
    {
        foreach (var value in Enum.GetValues(typeof(EAxis)).Cast<EAxis>())
        {
            controller.MrEController.WriteControlModeAnglePidPGain(value,
                (float)ConfigHolder.GetFaceDetectionConfig().MirrorCalibration.P);
            controller.MrEController.WriteControlModeAnglePidIGain(value,
                (float)ConfigHolder.GetFaceDetectionConfig().MirrorCalibration.I);
            controller.MrEController.WriteControlModeAnglePidDGain(value,
                (float)ConfigHolder.GetFaceDetectionConfig().MirrorCalibration.D);
        }
    }

    private void OnMirrorImageGrab(Mat frame)
    {
        // Non-GenICam frames are transposed and flipped on both axes; GenICam frames are only
        // flipped around the x axis. This is done in place on the grabbed Mat.
        if (!Model.IsGenIcam)
        {
            Cv2.Transpose(frame, frame);
            Cv2.Flip(frame, frame, FlipMode.XY);
        }
        else
            Cv2.Flip(frame, frame, FlipMode.X);
        
        // RotateMat returns the frame unchanged when _rotationAngle is 0. Otherwise it rotates and
        // crops it to match the mirror's current orientation.
        var bitmapSource = LorsaLixConstants.ImageSourceFromBitmap(RotateMat(frame, (float)_rotationAngle)
            .ToBitmap());
        // Freezing makes the bitmap usable from the UI thread, because this handler runs on the
        // camera's thread.
        bitmapSource.Freeze();
        Model.LiveViewImageMirror = bitmapSource;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Restarts the cameras and rewrites the config PID gains. It leaves exposure, calibration and
    /// handlers as WidgetOpen set them, and it does not call SetControlMode.
    /// </summary>
    public void WidgetReopen()
    {
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        SetPidParameters(controller);
        controller.WideCamera.Start();
        controller.MirrorCamera.Start();
    }

    public void MoveMirrorToClickedPosition(int pixelX, int pixelY)
    {
        // Only non-GenICam clicks are checked against AreaLimitPolygon. A click outside it only
        // shows an error and changes nothing.
        if (Model.IsGenIcam || IsPointInPolygon(new PointF(pixelX, pixelY)))
        {
            _isMoveToFaceEnabled = false;
            // Stopping before starting restarts the countdown, so every click pauses face tracking
            // for a full five seconds after the latest click.
            _userTimer.Stop();
            _userTimer.Start();
            // With the default faceHeight of -1, a click never uses nominal-distance focus; it
            // autofocuses only if autofocus is enabled.
            MoveMirror(pixelX, pixelY);
        }
        else
            ShowNotification(Localization.OutisedeOfAccessibleRegionError, ENotificationType.FAIL);
    }

    /// <summary>
    /// Builds a GDI+ region from the polygon on each call and asks whether the point lies inside
    /// it.
    /// </summary>
    private static bool IsPointInPolygon(PointF point)
    {
        var path = new GraphicsPath();
        path.AddPolygon(AreaLimitPolygon);
        var region = new Region(path);
        return region.IsVisible(point);
    }

    public void SetAutofocuEnabled(bool value)
    {
        // The old distance is cleared so a value from an earlier mode is not shown after toggling.
        Model.CalculatedDistance = 0;
        Model.AutofocusEnabled = value;
        PropagateModelChange(Model);
    }

    public void SetFaceDetectionEnabled(bool value)
    {
        Model.FaceDetectionEnabled = value;
        PropagateModelChange(Model);
    }

    public void SetNominalFaceDistanceFocusEnabled(bool value)
    {
        Model.NominalFaceDistanceFocusEnabled = value;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Scales the pixel by binning, then takes one of three branches. With a face height and
    /// nominal focus on, it sets focus from the face size and moves. With autofocus on and
    /// requested, it moves and sweeps on a worker thread. Otherwise it only moves. The display
    /// rotation is updated at once except in the autofocus branch, where DoAutofocus updates it
    /// after the sweep.
    /// </summary>
    private void MoveMirror(int pixelX, int pixelY, bool doAutofocus = true, int faceHeight = -1)
    {
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        (pixelX, pixelY) = ApplyBinningToPixelCoordinates(pixelX, pixelY, controller);
        if (faceHeight != -1 && Model.NominalFaceDistanceFocusEnabled)
        {
            NominalFaceHeightFocus(faceHeight, controller);
            MoveMirrorToCalculatedCoordinates(pixelX, pixelY);
            _rotationAngle = _nextRotationAngle;
        }
        else if (Model.AutofocusEnabled && doAutofocus)
        {
            // If a sweep is still running, the target is dropped entirely and the mirror does not
            // move.
            if (IsPreviousAutofocusStillRunning()) return;
            MoveMirrorToCalculatedCoordinates(pixelX, pixelY);
            // The scaled pixel and the controller are captured by the lambda. The sweep runs on
            // the thread pool while frames keep arriving.
            Task.Run(() => { DoAutofocus(pixelX, pixelY, controller); });
        }
        else
        {
            MoveMirrorToCalculatedCoordinates(pixelX, pixelY);
            _rotationAngle = _nextRotationAngle;
        }
    }

    /// <summary>
    /// Atomic test-and-set of _started. It returns false only to the caller that claimed the flag,
    /// and that caller's DoAutofocus must clear it. The claim also shows the mirror view unrotated
    /// during the sweep.
    /// </summary>
    private bool IsPreviousAutofocusStillRunning()
    {
        lock (_autofocus)
        {
            if (_started) return true;
            _rotationAngle = 0;
            _started = true;
        }

        return false;
    }

    /// <summary>
    /// Face pixel height times FovScale gives, in degrees, the angle the face spans. Half of
    /// NominalFaceHeight divided by tan of half that angle gives the distance. Example: height 100
    /// with FovScale 0.1 gives 10 degrees, and NominalFaceHeight 240 gives 120 / tan 5° ≈ 1371.6,
    /// shown as 1.372.
    /// </summary>
    private void NominalFaceHeightFocus(int faceHeight, IFaceDetectionSetupController controller)
    {
        var (A, B, C) = GetAbcValues();

        var rotationAngleRadians = ConvertManager.ConvertDegreesToRadians((float)(faceHeight *
                                                                          ConfigHolder.GetFaceDetectionConfig()
                                                                              .NominalFaceDistance.FovScale));

        var nominalDistance = ConfigHolder.GetFaceDetectionConfig().NominalFaceDistance.NominalFaceHeight / 2 /
                              Math.Tan(rotationAngleRadians / 2);

        // This is the inverse of CalculateDistance. Solving distance = A / (focus + B) + C for
        // focus gives A / (distance - C) - B.
        var focus = A / (nominalDistance - C) - B;

        SetDiopter(controller.LensDriver, (float)focus);

        // The model is not propagated here; the new distance reaches the view with the next
        // PropagateModelChange.
        Model.CalculatedDistance = Math.Round(nominalDistance / 1000, 3);
    }

    /// <summary>
    /// Starts from the A, B and C values in the nominal-distance config. A FiftyMm lens type
    /// replaces all three with the 50 mm calibration; SeventyFiveMm and any other lens type keep
    /// the config values.
    /// </summary>
    private (double A, double B, double C) GetAbcValues()
    {
        var result = (ConfigHolder.GetFaceDetectionConfig().NominalFaceDistance.A,
            ConfigHolder.GetFaceDetectionConfig().NominalFaceDistance.B,
            ConfigHolder.GetFaceDetectionConfig().NominalFaceDistance.C);

        switch (ConfigHolder.GetFaceDetectionConfig().NominalFaceDistance.LensType)
        {
            case ELensDiameter.FiftyMm:
                result = (ConfigHolder.GetNominalFaceDistanceCalibration50mm().A,
                    ConfigHolder.GetNominalFaceDistanceCalibration50mm().B,
                    ConfigHolder.GetNominalFaceDistanceCalibration50mm().C);
                break;
            case ELensDiameter.SeventyFiveMm:
                break;
        }

        return result;
    }

    private (int X, int Y) ApplyBinningToPixelCoordinates(int pixelX, int pixelY,
        IFaceDetectionSetupController controller)
    {
        // Coordinates are scaled only for GenICam cameras that allow binning. Example: with 2x2
        // binning, pixel (400, 300) becomes (800, 600).
        if (Model.IsGenIcam && controller.WideCamera.GetGenICamDeviceController().GetBinningAllowed())
        {
            var binX = controller.WideCamera.GetGenICamDeviceController()
                .GetBinning(ECameraDiagonals.Horizontal);
            var binY = controller.WideCamera.GetGenICamDeviceController()
                .GetBinning(ECameraDiagonals.Vertical);
            pixelX *= binX;
            pixelY *= binY;
        }

        return (pixelX, pixelY);
    }

    /// <summary>
    /// Pixel to normalized camera coordinates plus the config offsets, then a fixed extra offset
    /// for GenICam, then mirror angles. Those angles are written to the device.
    /// GetMirrorCoordinates also sets _nextRotationAngle as a side effect.
    /// </summary>
    private void MoveMirrorToCalculatedCoordinates(int pixelX, int pixelY)
    {
        var (x, y) = GetCoordinates(pixelX, pixelY);

        if (Model.IsGenIcam)
            (x, y) = CorrectForCameraMirrorOffset(x, y);

        var (X, Y) = GetMirrorCoordinates(x, y);
        SetMirrorCoordinates(X, Y);
    }

    /// <summary>
    /// Fixed offsets subtracted in normalized coordinates, after the config offsets have already
    /// been added in GetCoordinates.
    /// </summary>
    private (float x, float y) CorrectForCameraMirrorOffset(float xT, float yT)
    {
        xT -= 0.018166667f;
        yT -= 0.0150666665f;
        return (xT, yT);
    }

    /// <summary>
    /// Runs on a worker thread and ends by publishing the next rotation angle and releasing
    /// _started. For GenICam, polling is paused and the mirror camera is switched to binning for
    /// the sweep; the finally block restores binning, exposure, pixel size and offset, and polling
    /// even when the sweep throws. Any failure only resets _lastFace, so the next detection targets
    /// the first face. The non-GenICam branch does not update CalculatedDistance.
    /// </summary>
    private void DoAutofocus(int pixelX, int pixelY, IFaceDetectionSetupController controller)
    {
        if (Model.IsGenIcam)
        {
            // Polling of every required electronic is paused for the sweep and restarted in the
            // finally block.
            foreach (var electronicId in RequiredElectronicsHolder.GetRequiredElectronics())
                PollingPauseManager.PausePolling(electronicId);
            int binX = 1, binY = 1;
            double? exposureTime = null;
            try
            {
                // binX and binY start at 1 and exposure at null, so the finally block has defined
                // values even when SetBinningIfAllowed throws first.
                exposureTime = SetBinningIfAllowed(controller, ref binX, ref binY);
                // The sharpness window comes from the current mirror view size. Example: width
                // 1000 gives x = 250 - 50 = 200 and window width 100; the height works the same
                // way. The lens callback goes through SetDiopter, so the view shows every sweep
                // step.
                var newBestFocus = AutofocusGenICamServiceManager.Autofocus(new AutofocusParameters(
                    controller.MirrorCamera.GetGenICamDeviceController(),
                    controller.LensDriver, () => controller.MirrorCamera.GetImage(),
                    (int)(Model.LiveViewImageMirror.Width / 4.0 - Model.LiveViewImageMirror.Width / 20.0),
                    (int)(Model.LiveViewImageMirror.Height / 4.0 - Model.LiveViewImageMirror.Height / 20.0),
                    (int)(Model.LiveViewImageMirror.Width / 10.0),
                    (int)(Model.LiveViewImageMirror.Height / 10.0),
                    value => SetDiopter(controller.LensDriver, value),
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.SettleTime,
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.StartDiopter,
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.EndDiopter,
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.FineSweepDelta,
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.CoarseSweepDelta)).BestFocus;
                CalculateDistance(newBestFocus);
                ShowNotification($"Autofocus success ({pixelX},{pixelY}, {Math.Round(newBestFocus, 3)})", ENotificationType.SUCCESS);
            }
            catch
            {
                // On failure, the sentinel makes the next detection pick the first face instead of
                // the nearest one.
                _lastFace = (-101, -101);
            }
            finally
            {
                // The order is: restore binning and exposure, reset pixel size and offset, and
                // only then resume polling.
                RemoveBinningIfAllowed(controller, binX, binY, exposureTime);
                ResetCameraProperties(controller);
                foreach (var electronicId in RequiredElectronicsHolder.GetRequiredElectronics())
                    PollingPauseManager.RestartPolling(electronicId);
            }
        }
        else
        {
            try
            {
                // The basic-camera path changes neither binning nor polling. It uses the same
                // window and sweep settings.
                var newBestFocus = AutofocusServiceManager.Autofocus(new AutofocusBasicCamParameters(
                    controller.LensDriver,
                    () => controller.MirrorCamera.GetImage(),
                    (int)(Model.LiveViewImageMirror.Width / 4.0 - Model.LiveViewImageMirror.Width / 20.0),
                    (int)(Model.LiveViewImageMirror.Height / 4.0 - Model.LiveViewImageMirror.Height / 20.0),
                    (int)(Model.LiveViewImageMirror.Width / 10.0),
                    (int)(Model.LiveViewImageMirror.Height / 10.0),
                    value => SetDiopter(controller.LensDriver, value),
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.SettleTime,
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.StartDiopter,
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.EndDiopter,
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.FineSweepDelta,
                    ConfigHolder.GetFaceDetectionConfig().AutofocusCalibration.CoarseSweepDelta)).BestFocus;
                ShowNotification($"Autofocus success ({pixelX},{pixelY}, {Math.Round(newBestFocus, 3)})", ENotificationType.SUCCESS);
            }
            catch
            {
                _lastFace = (-101, -101);
            }
        }

        // The rotation for this target is applied only now, after the sweep, and _started is
        // cleared under the lock last.
        _rotationAngle = _nextRotationAngle;
        lock (_autofocus)
        {
            _started = false;
        }
    }

    /// <summary>
    /// Undoes SetBinningIfAllowed. It stops acquisition, writes back the binning factors that
    /// method read from the wide camera and the mirror's original exposure, then restarts
    /// continuous acquisition. When binning is not allowed it does nothing.
    /// </summary>
    private static void RemoveBinningIfAllowed(IFaceDetectionSetupController controller, int binX, int binY,
        double? exposureTime)
    {
        if (controller.MirrorCamera.GetGenICamDeviceController().GetBinningAllowed())
        {
            controller.MirrorCamera.GetGenICamDeviceController().Stop();
            controller.MirrorCamera.GetGenICamDeviceController()
                .SetBinning(ECameraDiagonals.Horizontal, binX);
            controller.MirrorCamera.GetGenICamDeviceController()
                .SetBinning(ECameraDiagonals.Vertical, binY);
            if (exposureTime is not null)
                controller.MirrorCamera.GetGenICamDeviceController().SetExposureTime((double)exposureTime);
            controller.MirrorCamera.GetGenICamDeviceController().ContinuousShot();
        }
    }

    private static double? SetBinningIfAllowed(IFaceDetectionSetupController controller, ref int binX, ref int binY)
    {
        // The exposure is read before any change and returned, so the caller can restore it
        // afterwards.
        var exposureTime = controller.MirrorCamera.GetGenICamDeviceController().GetExposureTime();

        if (controller.MirrorCamera.GetGenICamDeviceController().GetBinningAllowed())
        {
            // The restore values come from the wide camera's binning, not the mirror camera's.
            binX = controller.WideCamera.GetGenICamDeviceController()
                .GetBinning(ECameraDiagonals.Horizontal);
            binY = controller.WideCamera.GetGenICamDeviceController()
                .GetBinning(ECameraDiagonals.Vertical);
            // Acquisition is stopped while binning and exposure change and is restarted with
            // ContinuousShot.
            controller.MirrorCamera.GetGenICamDeviceController().Stop();

            controller.MirrorCamera.GetGenICamDeviceController()
                .SetBinningMode(ECameraDiagonals.Horizontal, ECameraBinningMode.Sum);
            controller.MirrorCamera.GetGenICamDeviceController()
                .SetBinningMode(ECameraDiagonals.Vertical, ECameraBinningMode.Sum);
            controller.MirrorCamera.GetGenICamDeviceController()
                .SetBinning(ECameraDiagonals.Horizontal, 2);
            controller.MirrorCamera.GetGenICamDeviceController()
                .SetBinning(ECameraDiagonals.Vertical, 2);
            // 2x2 sum binning adds four pixels into one, so the exposure is cut to a quarter. For
            // example, 40000 becomes 10000.
            if (exposureTime is not null)
                controller.MirrorCamera.GetGenICamDeviceController().SetExposureTime((double)(exposureTime / 4)!);
            controller.MirrorCamera.GetGenICamDeviceController().ContinuousShot();
        }

        return exposureTime;
    }

    /// <summary>
    /// Converts the best diopter into a distance with the A, B and C model. Example: A = 1000, B =
    /// 2, C = 50 and focus 3 give 1000 / 5 + 50 = 250, shown as 0.25.
    /// </summary>
    private void CalculateDistance(float bestFocus)
    {
        var (A, B, C) = GetAbcValues();
        var distance = A / (bestFocus + B) + C;
        Model.CalculatedDistance = Math.Round(distance / 1000, 3);
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Runs after RemoveBinningIfAllowed. It resets the mirror camera's pixel size and offset, then
    /// restarts continuous acquisition.
    /// </summary>
    private void ResetCameraProperties(IFaceDetectionSetupController controller)
    {
        controller.MirrorCamera.GetGenICamDeviceController().ResetPixelSizeAndOffset();
        controller.MirrorCamera.GetGenICamDeviceController().ContinuousShot();
    }

    /// <summary>
    /// Writes the lens first, then mirrors the value into the model. It is also the sweep callback,
    /// so the diopter display follows every step.
    /// </summary>
    private void SetDiopter(IGeneralSetupLensDriver controllerLensDriver, float value)
    {
        controllerLensDriver.SetDiopter(value);
        Model.Diopter = value;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Writes the X angle before the Y angle, as two separate device writes.
    /// </summary>
    private void SetMirrorCoordinates(float x, float y)
    {
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        controller.MrEController.WriteInputSignalAngle(EAxis.X, x);
        controller.MrEController.WriteInputSignalAngle(EAxis.Y, y);
    }

    /// <summary>
    /// MrE3 devices get fixed gains on both axes (P 40, I 800, D 0.04), a cutoff of 1500, the
    /// derivative filter, and position-control mode. Any other MrE controller gets angle control
    /// mode on X and Y.
    /// </summary>
    private void SetControlMode(IFaceDetectionSetupController controller)
    {
        if (controller.MrEController is IMrE3DeviceController mre)
        {
            // For this product type, nothing is written, so the config gains and the current mode
            // remain. This line reads the first entry of ProductTypesList, so that list must not
            // be empty.
            if (mre.ProductTypesList[0].Type.Type == "MR-10-30")
                return;
            mre.WriteControlModeAnglePidPGain(EAxis.X, 40f);
            mre.WriteControlModeAnglePidIGain(EAxis.X, 800f);
            mre.WriteControlModeAnglePidDGain(EAxis.X, 0.04f);
            mre.WriteControlModeAnglePidCutOffFrequency(EAxis.X, 1500f);
            mre.SwitchControlModeAnglePidDerivativeTermFilter(EAxis.X, true);
            mre.WriteControlModeAnglePidPGain(EAxis.Y, 40f);
            mre.WriteControlModeAnglePidIGain(EAxis.Y, 800f);
            mre.WriteControlModeAnglePidDGain(EAxis.Y, 0.04f);
            mre.WriteControlModeAnglePidCutOffFrequency(EAxis.Y, 1500f);
            mre.SwitchControlModeAnglePidDerivativeTermFilter(EAxis.Y, true);
            mre.SetOperationMode(EOperationMode.POSITION_CONTROL);
            mre.SetOperationMode(EOperationMode.POSITION_CONTROL);
        }
        else
        {
            controller.MrEController.ChangeActiveControlModeStageSystem(
                EMrEControlModeSystems.AngleControlMode, EAxis.X);
            controller.MrEController.ChangeActiveControlModeStageSystem(
                EMrEControlModeSystems.AngleControlMode, EAxis.Y);
        }
    }

    private (float X, float Y) GetMirrorCoordinates(float xT, float yT)
    {
        // Both matrices rotate by 45 degrees: the non-GenICam one about the y axis, the GenICam
        // one about the x axis.
        var rotationAngleRadNonGenIcam = 45 * (Math.PI / 180);
        var rotationMatrixNonGenIcam = new[,]
        {
            { Math.Cos(rotationAngleRadNonGenIcam), 0, Math.Sin(rotationAngleRadNonGenIcam) },
            { 0, 1, 0 },
            { -Math.Sin(rotationAngleRadNonGenIcam), 0, Math.Cos(rotationAngleRadNonGenIcam) }
        };
        var rotationMatrixGenIcam = new[,]
        {
            { 1, 0, 0 },
            { 0, Math.Cos(rotationAngleRadNonGenIcam), -Math.Sin(rotationAngleRadNonGenIcam) },
            { 0, Math.Sin(rotationAngleRadNonGenIcam), Math.Cos(rotationAngleRadNonGenIcam) }
        };
        // A rotation matrix is orthogonal, so its transpose is its inverse.
        var inverseRotationMatrix =
            Transpose(Model.IsGenIcam ? rotationMatrixGenIcam : rotationMatrixNonGenIcam);
        var n0 = Model.IsGenIcam == false
            ? new Vec3(1, 0, 1).Normalize()
            : new Vec3(0, -1, 1).Normalize(); // normal vector of target before rotation

        // Worked case: the non-GenICam target (0, 0) gives the direction (0.7071, 0, -0.7071), and
        // subtracting n0 and normalizing gives the normal (0, 0, -1). GetXyFromNormalVector then
        // returns (0, 0), and the rotation angle is 0. The GenICam matrix and n0 give the same
        // normal for (0, 0).
        var normalVector = GetNormalVectorFromTargetXY_d0(xT, yT, inverseRotationMatrix, n0, 1);
        var (x, y) = GetXyFromNormalVector(normalVector, 0, 1);

        if (Model.IsGenIcam)
        {
            // calculate the correct rotation angle for gen-i-cam cameras
            SetRotationAngleGenIcam(normalVector);
        }
        else
        {
            // calculate the correct rotation angle for basic cams
            SetRotationAngleBasic(normalVector);
        }

        return ((float)x, (float)y);
    }

    private void SetRotationAngleBasic(Vec3 normalVector)
    {
        // For the normal (0, 0, -1), the numerator is 0 and the denominator is 1. atan2(1, 0) -
        // π/2 is 0, so the rotation angle is 0.
        var numerator = Math.Sqrt(2) *
                        (normalVector.X * normalVector.Y - normalVector.Y * normalVector.Z);
        var denominator = 1 - 2 * Math.Pow(normalVector.Y, 2);
        var theta = Math.Atan2(denominator, numerator) - Math.PI / 2;
        var thetaDegrees = theta * (180 / Math.PI);
        _nextRotationAngle = thetaDegrees * -1;
    }

    private void SetRotationAngleGenIcam(Vec3 normalVector)
    {
        // For the normal (0, 0, -1), the numerator is 1 and the denominator is 0. atan2 gives 0,
        // so the rotation angle is 0.
        var numerator = 1 - 2 * Math.Pow(normalVector.X, 2);
        var denominator = -Math.Sqrt(2) *
                          (normalVector.X * normalVector.Y + normalVector.X * normalVector.Z);
        var theta = Math.Atan2(denominator, numerator);
        var thetaDegrees = theta * (180 / Math.PI);
        _nextRotationAngle = thetaDegrees * -1;
    }

    private (float X, float Y) GetCoordinates(double px, double py)
    {
        // UndistortPoints without rectification or a new projection returns normalized
        // coordinates. A pixel at the principal point with no distortion maps to (0, 0).
        var imagePoints = Mat.FromPixelData(1, 1, MatType.CV_64FC2, new[] { px, py });
        var cameraMatrix = ConfigHolder.GetMtx();
        var distCoeffs = ConfigHolder.GetDist();
        var undistortedPoints = imagePoints.UndistortPoints(cameraMatrix, distCoeffs);
        var normalizedCoordinates = undistortedPoints.At<Vec2d>(0);

        var (Xt, Yt) = (normalizedCoordinates.Item0, normalizedCoordinates.Item1);
        // The flip is applied to every camera type, before the offsets from the mirror calibration
        // are added.
        Yt *= -1; // because for genicam cameras with the telecentric lens y must be flipped up down
        (Xt, Yt) = AddCoordinateDeltas(Xt, Yt,
            ConfigHolder.GetFaceDetectionConfig().MirrorCalibration.CameraMirrorOffsetX,
            ConfigHolder.GetFaceDetectionConfig().MirrorCalibration.CameraMirrorOffsetY); // add offset 

        return ((float)Xt, (float)Yt);
    }

    private (double X, double Y) AddCoordinateDeltas(double xT, double yT, double offsetX, double offsetY)
    {
        xT += offsetX;
        yT += offsetY;
        return (xT, yT);
    }

    private Vec3 GetNormalVectorFromTargetXY_d0(float x_t, float y_t, double[,] aIt, Vec3 n0, float D)
    {
        // Takes the point (x_t, y_t) on the plane at distance D, in the rotated frame, and maps it
        // back through aIt. The result is the direction from the origin to that target.
        var addV1 = MatrixVectorMultiply(aIt, new Vec3(0, 0, -D));
        var addV2 = new Vec3(x_t, y_t, 0);
        var addV3 = MatrixVectorMultiply(aIt, addV2);
        var sumVector = addV1 + addV3;

        var normesV = sumVector.Normalize();

        // The normal is the normalized difference between the unit target direction and n0; the
        // same normalized difference fixes the reflection in GetSpotOnTargetPlane.
        var N = (normesV - n0).Normalize();

        return N;
    }


    /// <summary>
    /// Handles 3x3 matrices only; rows become columns.
    /// </summary>
    private double[,] Transpose(double[,] matrix)
    {
        return new double[,]
        {
            { matrix[0, 0], matrix[1, 0], matrix[2, 0] },
            { matrix[0, 1], matrix[1, 1], matrix[2, 1] },
            { matrix[0, 2], matrix[1, 2], matrix[2, 2] }
        };
    }

    /// <summary>
    /// Row-times-column product of a 3x3 matrix and a vector.
    /// </summary>
    private Vec3 MatrixVectorMultiply(double[,] matrix3, Vec3 vector3)
    {
        return new Vec3(
            matrix3[0, 0] * vector3.X + matrix3[0, 1] * vector3.Y + matrix3[0, 2] * vector3.Z,
            matrix3[1, 0] * vector3.X + matrix3[1, 1] * vector3.Y + matrix3[1, 2] * vector3.Z,
            matrix3[2, 0] * vector3.X + matrix3[2, 1] * vector3.Y + matrix3[2, 2] * vector3.Z
        );
    }

    /// <summary>
    /// A line starts at (0, 0, -1) along +z, meets the plane through (0, 0, d) with normal n, is
    /// reflected about n, and is followed to the plane z = -D. The spot's x and y are divided by
    /// beta, which is D · tan 50° ≈ 1.1918 for D = 1, so a spot at x = 1.1918 gives 1.
    /// </summary>
    private (double x, double y) GetXyFromNormalVector(Vec3 n, float d, float D)
    {
        var rC = new Vec3(0, 0, d);
        var n0 = new Vec3(0, 0, 1).Normalize();
        var rOp0 = new Vec3(0, 0, -1);
        var nT = new Vec3(0, 0, 1);
        var rOt = new Vec3(0, 0, -D);

        var beta = D * Math.Tan(50 * (Math.PI / 180));

        var spotOnTargetPlane = GetSpotOnTargetPlane(n, rC, d, n0, rOp0, rOt, nT);
        var x = spotOnTargetPlane.X / beta;
        var y = spotOnTargetPlane.Y / beta;

        return (x, y);
    }

    /// <summary>
    /// lambda15 places rS where (rS - rC)·nM equals d, which puts it on the mirror plane when d is
    /// 0. nPrime is n0 reflected about nM, which needs nM to be unit length. lambda16 puts rT on
    /// the plane through rOt with normal nT. A normal with n0·nM = 0, or a reflection parallel to
    /// that plane, makes a divisor zero.
    /// </summary>
    private Vec3 GetSpotOnTargetPlane(Vec3 nM, Vec3 rC, float d, Vec3 n0, Vec3 rOp0, Vec3 rOt,
        Vec3 nT)
    {
        // Calculate lambda_15
        var lambda15 = ((rC - rOp0).Dot(nM) + d) / n0.Dot(nM);

        // Calculate r_S
        var rS = rOp0 + lambda15 * n0;

        // Calculate n'
        var nPrime = n0 - 2 * n0.Dot(nM) * nM;

        // Calculate lambda_16
        var lambda16 = (rOt - rS).Dot(nT) / nPrime.Dot(nT);

        // Calculate r_T
        var rT = rS + lambda16 * nPrime;

        return rT;
    }

    /// <summary>
    /// Runs on the wide camera's thread. GenICam frames are transposed and flipped around the x
    /// axis; when detection is on, the current boxes are drawn into the frame before it is shown. A
    /// full garbage collection is forced after every frame.
    /// </summary>
    private void OnImageGrab(Mat frame)
    {
        if (Model.IsGenIcam)
        {
            Cv2.Transpose(frame, frame);
            Cv2.Flip(frame, frame, FlipMode.X);
        }

        var bitmapSource =
            LorsaLixConstants.ImageSourceFromBitmap(Model.FaceDetectionEnabled
                ? DetectFaces(frame).ToBitmap()
                : frame.ToBitmap());
        bitmapSource.Freeze();
        Model.LiveViewImage = bitmapSource;
        PropagateModelChange(Model);
        GC.Collect();
    }

    private Mat DetectFaces(Mat frame)
    {
        // A detection starts only when none is pending and no autofocus is running. The boxes
        // drawn are therefore from an earlier frame.
        if (_detectable && !_started)
        {
            _detectable = false;
            // A clone is passed because this frame gets boxes drawn into it and is shown. The
            // worker disposes the clone.
            var faceFrame = frame.Clone();
            Task.Run(() =>
            {
                DetectFaceAlgorithm(faceFrame);
                _detectable = true;
            });
        }

        // Draws with a thickness of 2 px in red, directly into the frame that is then displayed.
        lock (_faces)
        {
            if (_faces.Length != 0)
                foreach (var face in _faces)
                    Cv2.Rectangle(frame, face, Scalar.Red, 2);
        }

        return frame;
    }

    /// <summary>
    /// Runs on a worker thread. It detects faces, replaces _faces, and then, if tracking is
    /// allowed, moves the mirror toward a face while still holding the _faces lock. Exceptions from
    /// conversion or detection are swallowed, which leaves the earlier boxes in place.
    /// </summary>
    private void DetectFaceAlgorithm(Mat currentFrame)
    {
        try
        {
            // FromPixels reads the frame's raw BGR buffer and swaps it to RGB, so currentFrame
            // must stay alive until this call returns.
            var mat = NcnnDotNet.Mat.FromPixels(currentFrame.Data, PixelType.Bgr2Rgb, currentFrame.Cols,
                currentFrame.Rows);
            lock (_ultraFace)
            {
                var faces = _ultraFace!.Detect(mat).ToArray();
                // Corner pairs (X1, Y1, X2, Y2) become a position plus width and height.
                var rects = faces.Select(face => new Rect(new Point(face.X1, face.Y1),
                        new Size(face.X2 - face.X1, face.Y2 - face.Y1)))
                    .ToArray();

                lock (_faces)
                {
                    _faces = rects;
                }
            }

            mat.Dispose();
            currentFrame.Dispose();
        }
        catch
        {
            // ignored
        }

        lock (_faces)
        {
            if (_isMoveToFaceEnabled && _faces.Length != 0)
            {
                // This picks the face whose centre is nearest the last target. Example: with the
                // last target at (500, 300), centres (520, 310) and (900, 400) are about 22.4 and
                // 412.3 px away, so the first one is chosen.
                if (_lastFace.x == -101) MoveMirrorToFace(_faces.First());
                else
                    MoveMirrorToFace(_faces.OrderBy(face =>
                        Math.Sqrt(Math.Pow(_lastFace.x - (face.X + face.Width / 2), 2) +
                                  Math.Pow(_lastFace.y - (face.Y + face.Height / 2), 2))).First());
            }
        }
    }

    private void MoveMirrorToFace(Rect first)
    {
        // The centre uses integer division, so an odd width of 101 at X = 10 gives x = 60.
        var x = first.X + first.Width / 2;
        var y = first.Y + first.Height / 2;
        // _lastFace is updated before the polygon check, so it changes even when the face is
        // outside the region and the mirror does not move.
        _lastFace = (x, y);
        bool doAutofocus = false;
        // Autofocus is requested only when the face has moved more than 100 px from the last
        // request point. Example: from (400, 300) to (480, 360) is exactly 100, so there is no
        // autofocus.
        if (Math.Sqrt(Math.Pow(_lastFaceAutofocus.x - x, 2) + Math.Pow(_lastFaceAutofocus.y - y, 2)) >
            100)
        {
            doAutofocus = true;
            _lastFaceAutofocus = (x, y);
        }

        // The face height is passed so MoveMirror can use nominal-distance focus when that mode is
        // on.
        if (Model.IsGenIcam || IsPointInPolygon(new PointF(x, y)))
            MoveMirror(x, y, doAutofocus, first.Height);
    }

    /// <summary>
    /// Stops both cameras only. The handlers, PID gains and control mode stay as they were, which
    /// lets WidgetReopen simply restart the cameras.
    /// </summary>
    public void WidgetClose()
    {
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        controller.WideCamera.Stop();
        controller.MirrorCamera.Stop();
    }

    private Mat RotateMat(Mat mat, float angle)
    {
        // Angle 0 returns the same Mat, so no copy or crop is made.
        if (angle == 0)
            return mat;
        // For non-GenICam cameras the image is turned the opposite way, for example 10 becomes
        // 350.
        if (!Model.IsGenIcam)
            angle = 360 - angle;

        // The rotation keeps the original size, so the corners outside the rotated image are left
        // black. The centred crop below removes them.
        var rotationMatrix = Cv2.GetRotationMatrix2D(new Point2f(mat.Width / 2.0f, mat.Height / 2.0f), angle, 1.0);
        var rotatedImage = new Mat();
        Cv2.WarpAffine(mat, rotatedImage, rotationMatrix, new Size(mat.Width, mat.Height));

        int newWidth, newHeight;
        // Both size helpers take _rotationAngle, the same value OnMirrorImageGrab passes in as
        // angle.
        if (!Model.IsGenIcam)
            (newWidth, newHeight) = LargestRotatedRect(mat.Width, mat.Height, (float)_rotationAngle);
        else (newWidth, newHeight) = GetNewWidthAndHeight(mat.Width, mat.Height, rotatedImage.Width, rotatedImage.Height, (float)_rotationAngle);

        // The centred crop returned is a SubMat that shares its pixel data with rotatedImage.
        var result = rotatedImage.SubMat(new Rect(
            (rotatedImage.Width / 2) - (newWidth / 2),
            (rotatedImage.Height / 2) - (newHeight / 2),
            newWidth,
            newHeight
        ));

        return result;
    }

    /// <summary>
    /// The rotated Mat has the input's size, so both aspect ratios are equal and smallerSide works
    /// out to h in either branch. Example: 1600 by 1200 at 10 degrees gives 1200 / (1.3333 · 0.1736
    /// + 0.9848) ≈ 986 high and ≈ 1315 wide.
    /// </summary>
    private (int width, int height) GetNewWidthAndHeight(float w, float h, float rotatedW, float rotatedH, float angle)
    {
        float aspectRatio = w / h;
        float rotatedAspectRatio = rotatedW / rotatedH;

        // Compute the rotation angle in radians
        double angleRadians = Math.Abs(angle) * Math.PI / 180;

        // Calculate the new height based on the rotation and aspect ratio
        float smallerSide = aspectRatio < 1 ? w / rotatedAspectRatio : h; // Maintain aspect ratio or cap at original height
        // The sine uses the absolute angle, so +10 and -10 degrees give the same crop.
        double heightAfterRotation = smallerSide / (aspectRatio * Math.Sin(angleRadians) + Math.Cos(angleRadians));

        // Calculate the corresponding width
        double widthAfterRotation = heightAfterRotation * aspectRatio;

        // Return the new width and height
        return ((int)widthAfterRotation, (int)heightAfterRotation);
    }

    /// <summary>
    /// Finds the largest axis-aligned rectangle inside the rotated image, then shrinks one side so
    /// the result keeps the input's w:h ratio. At angle 0 it returns (w, h).
    /// </summary>
    private (int width, int height) LargestRotatedRect(float w, float h, float angle)
    {
        angle = ConvertManager.ConvertDegreesToRadians(angle);
        
        // The quadrant index 0 to 3 comes from how many quarter turns fit into the angle.
        int quadrant = (int)Math.Floor(angle / (Math.PI / 2)) & 3;

        // In odd quadrants the angle is mirrored to π minus the angle. It is then folded into the
        // range 0 to π.
        double sign_alpha = (quadrant & 1) == 0 ? angle : Math.PI - angle;

        double alpha = (sign_alpha % Math.PI + Math.PI) % Math.PI;

        // Width and height of the box that bounds the rotated image.
        double bb_w = w * Math.Cos(alpha) + h * Math.Sin(alpha);
        double bb_h = w * Math.Sin(alpha) + h * Math.Cos(alpha);

        // Gamma comes from the bounding box and points along the longer side.
        double gamma = w < h ? Math.Atan2(bb_w, bb_h) : Math.Atan2(bb_h, bb_w);

        double delta = Math.PI - alpha - gamma;

        float length = w < h ? h : w;

        double d = length * Math.Cos(alpha);
        double a = d * Math.Sin(alpha) / Math.Sin(delta);

        double y = a * Math.Cos(gamma);
        double x = y * Math.Tan(gamma);

        // The inner rectangle is the bounding box minus the corner offsets x and y on each side.
        double wr = bb_w - 2 * x;
        double hr = bb_h - 2 * y;

        double wrRatio = (w - wr) / w;
        double hrRatio = (h - hr) / h;

        // The side that lost the larger share decides the result. Example: w = 1000, h = 500, wr =
        // 800, hr = 450 gives ratios 0.2 and 0.1, so hr becomes 400 and the result is (800, 400).
        if (wrRatio > hrRatio)
        {
            hr = wr / w * h;
        }
        else
        {
            wr = hr / h * w;
        }

        return ((int)wr, (int)hr);
    }

    /// <summary>
    /// Immutable 3-D vector used only by the mirror geometry in this class.
    /// </summary>
    private readonly struct Vec3
    {
        public Vec3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public double Dot(Vec3 other)
        {
            return X * other.X + Y * other.Y + Z * other.Z;
        }

        public Vec3 Normalize()
        {
            var length = Math.Sqrt(Dot(this));
            // A zero-length vector is returned as it is instead of being divided by zero.
            return length == 0.0 ? this : new Vec3(X / length, Y / length, Z / length);
        }

        public static Vec3 operator +(Vec3 left, Vec3 right)
        {
            return new Vec3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
        }

        public static Vec3 operator -(Vec3 left, Vec3 right)
        {
            return new Vec3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
        }

        /// <summary>
        /// Only scalar-times-vector is defined, so the scalar must be on the left.
        /// </summary>
        public static Vec3 operator *(double scalar, Vec3 vector)
        {
            return new Vec3(scalar * vector.X, scalar * vector.Y, scalar * vector.Z);
        }
    }
}
