/*
 * Drives a live camera view widget. The device controller for the widget's electronic id is
 * fetched from the holder and pushes grabbed frames into OnImageGrab. OnImageGrab converts each
 * OpenCV Mat to a frozen bitmap source, stores it in the model and forwards it to any open
 * full-screen view. Play, pause and stop start or halt continuous grabbing and set which buttons
 * are enabled. Rotation is kept in the model and mirrored to the full-screen window. Autofocus
 * requests and focus-rectangle size depend on which of two autofocus feature sets the camera
 * reports.
 */
using GenICamDriverModule.Holders;
using GenICamDriverModule.Services;
using GenICamModuleSdk.Device;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Mvvm.Views;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using LorsaLix;
using LorsaLix.Dtos;
using System;
using Unity;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Collections.Generic;
using System.Linq;
using Screen = System.Windows.Forms.Screen;
using Window = System.Windows.Window;

namespace GenICamDriverModule.Mvvm.ViewExecutors;

public class LiveViewWidgetViewExecutor : AbstractWidgetViewExecutor<LiveViewWidgetModel>, ILiveViewWidgetViewExecutor
{

    [Dependency]
    public IGenICamDeviceControllerHolder ControllerHolder { private get; set; }
    [Dependency]
    public ISaveImageManager SaveImageManager { private get; set; }
    [Dependency]
    public ICameraPropertiesWidgetViewExecutor cameraPropertiesWidgetViewExecutor { private get; set; }

    private static readonly object _autoFocusLock = new();
    /// <summary>
    /// Non-null only after FullScreenOpen has run, so frame and rotation updates reach the
    /// full-screen window; otherwise they only update the model.
    /// </summary>
    private FullScreenLiveView? _fullScreen;
    /// <summary>
    /// Stays within 0 to the screen count minus one because SetSelectedFullScreenMonitorIndex
    /// clamps it.
    /// </summary>
    private int _selectedFullScreenMonitorIndex;

    public override void PostConstructor()
    {
        Model = new LiveViewWidgetModel([], null, false, true, true);
    }

    /// <summary>
    /// The handler is subscribed before grabbing starts, so the first frames already reach
    /// OnImageGrab.
    /// </summary>
    public void WidgetOpen()
    {
        IGenICamDeviceController deviceController = ControllerHolder.GetController(WidgetId.ElectronicId);
        deviceController.AddOnImageGrabEvent(OnImageGrab);
        deviceController.ContinuousShot();
    }

    #region image

    public void WidgetReopen()
    {
        ControllerHolder.GetController(WidgetId.ElectronicId).ContinuousShot();
        SetButtonEnability(false, true, true);
    }

    public void PlayImage()
    {
        ControllerHolder.GetController(WidgetId.ElectronicId).ContinuousShot();
        SetButtonEnability(false, true, true);
    }

    public void StopImage()
    {
        ControllerHolder.GetController(WidgetId.ElectronicId).Stop();
        // Clearing the image lets SaveImage's null check catch a stopped view instead of passing
        // on a stale or empty frame; the view model skips a null image, so the last frame stays shown.
        Model.LiveViewImage = null;
        SetButtonEnability(true, false, false);
    }

    /// <summary>
    /// Arguments are in play, stop, pause order: playing enables stop and pause, pausing enables
    /// play and stop, and stopping enables only play.
    /// </summary>
    private void SetButtonEnability(bool play, bool stop, bool pause)
    {
        Model.PlayEnabled = play;
        Model.StopEnabled = stop;
        Model.PauseEnabled = pause;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Unlike StopImage, pausing keeps the last frame in the model, so SaveImage can still store
    /// it.
    /// </summary>
    public void PauseImage()
    {
        ControllerHolder.GetController(WidgetId.ElectronicId).Stop();
        SetButtonEnability(true, true, false);
    }

    /// <summary>
    /// ShowDialog blocks until the window closes. Meanwhile OnImageGrab and SetImageRotation keep
    /// updating the window through _fullScreen.
    /// </summary>
    public void FullScreenOpen()
    {
        _fullScreen = new FullScreenLiveView();
        _fullScreen.FullScreenImage.Source = Model.LiveViewImage;
        _fullScreen.SetImageRotation(Model.RotationAngle);
        _fullScreen.SetMonitor(GetActiveMonitorIndex());
        _fullScreen.ShowDialog();
    }

    public IReadOnlyList<string> GetAvailableFullScreenMonitors()
    {
        return Screen.AllScreens
            .Select((screen, index) =>
            {
                var primaryText = screen.Primary ? " (Primary)" : string.Empty;
                return $"Monitor {index + 1}: {screen.DeviceName} {screen.Bounds.Width}x{screen.Bounds.Height}{primaryText}";
            })
            .ToList();
    }

    public int GetSelectedFullScreenMonitorIndex()
    {
        return _selectedFullScreenMonitorIndex;
    }

    /// <summary>
    /// Out-of-range values are clamped rather than rejected. With 2 screens, -3 becomes 0 and 5
    /// becomes 1.
    /// </summary>
    public void SetSelectedFullScreenMonitorIndex(int monitorIndex)
    {
        var screensCount = Screen.AllScreens.Length;
        if (screensCount == 0)
        {
            _selectedFullScreenMonitorIndex = 0;
            return;
        }

        _selectedFullScreenMonitorIndex = Math.Max(0, Math.Min(monitorIndex, screensCount - 1));
    }

    /// <summary>
    /// Picks the monitor showing the active window, falling back to the main window. It returns 0
    /// when there are no screens, no window, or no name match.
    /// </summary>
    private static int GetActiveMonitorIndex()
    {
        var screens = Screen.AllScreens;
        if (screens.Length == 0)
        {
            return 0;
        }

        var activeWindow = Application.Current?.Windows.OfType<Window>().FirstOrDefault(window => window.IsActive)
                           ?? Application.Current?.MainWindow;

        if (activeWindow == null)
        {
            return 0;
        }

        var windowHandle = new WindowInteropHelper(activeWindow).Handle;
        var activeScreen = Screen.FromHandle(windowHandle);
        // Matches by device name because Screen.FromHandle returns a separate Screen object, not
        // an element of the AllScreens array.
        var index = Array.FindIndex(screens, screen => screen.DeviceName == activeScreen.DeviceName);

        return index >= 0 ? index : 0;
    }

    public void RotateImageLeft()
    {
        // A step below zero wraps around: a model angle of 0 becomes -90, which NormalizeRotation
        // turns into 270.
        SetImageRotation(Model.RotationAngle - 90);
    }

    public void RotateImageRight()
    {
        SetImageRotation(Model.RotationAngle + 90);
    }

    public void SaveImage()
    {
        if (Model.LiveViewImage == null)
        {
            ShowNotification("There is no Image. Press play button first.", ENotificationType.Warning);
            return;
        }

        var serialNumber = ControllerHolder.GetController(WidgetId.ElectronicId).GetElectronicSerialNumber();
        // The cast holds because OnImageGrab only assigns bitmap sources and StopImage assigns null.
        SaveImageManager.SaveImage((BitmapSource)Model.LiveViewImage, serialNumber);
    }

    /// <summary>
    /// Runs once per grabbed frame, whenever the controller raises its image-grab event.
    /// </summary>
    private void OnImageGrab(Mat mat)
    {
        var tmpImage = mat.ToBitmap();
        var image = LorsaLixConstants.ImageSourceFromBitmap(tmpImage);
        // Freezing makes the image usable from other threads, such as the UI thread bound to the
        // model and the full-screen window.
        image.Freeze();
        Model.LiveViewImage = image;
        // The intermediate bitmap is released once the converted image source has been built, so
        // each frame does not leave a GDI bitmap behind.
        tmpImage.Dispose();
        _fullScreen?.UpdateLiveImageSource(Model.LiveViewImage);
        PropagateModelChange(Model);

    }

    private void SetImageRotation(double rotationAngle)
    {
        Model.RotationAngle = NormalizeRotation(rotationAngle);
        _fullScreen?.SetImageRotation(Model.RotationAngle);
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Maps any angle into the range 0 to under 360. For example, -90 % 360 is -90, and adding 360
    /// gives 270; 450 gives 90.
    /// </summary>
    private static double NormalizeRotation(double rotationAngle)
    {
        rotationAngle %= 360;
        if (rotationAngle < 0)
        {
            rotationAngle += 360;
        }

        return rotationAngle;
    }

    #endregion image

    #region Operation mode

    /// <summary>
    /// The null-conditional call lets closing proceed when no controller is held for the id.
    /// </summary>
    public void WidgetClose()
    {
        ControllerHolder.GetController(WidgetId.ElectronicId)?.Stop();
    }
    #endregion operation mode

    /// <summary>
    /// Returns once the focus work is queued on the thread pool; the camera calls run later, in the
    /// background.
    /// </summary>
    public void StartAutoFocus(int focusPointX, int focusPointY, int pixelWidth, int pixelHeight)
    {
        lock (_autoFocusLock)
        {
            Task.Run(() =>
            {
                var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
                if (controller.IsAutoFocusPresent())
                {
                    //reset if already auto
                    if (controller.GetFocusAuto() == ECameraSettingOption.On)
                    {
                        controller.ExecuteAutoFocusReset();
                    }

                    controller.SetAutoFocusROISelector(EAutoFocusROISelector.AoI3);
                    controller.SetAutoFocusROIOffsetX(focusPointX);
                    controller.SetAutoFocusROIOffsetY(focusPointY);
                    controller.SetFocusAuto(ECameraSettingOption.On);
                }
                else if (controller.IsOeAutofocusPresent())
                {
                    // Integer division truncates, so 203 becomes 200. Negative inputs truncate
                    // toward zero, so -5 becomes 0.
                    var offsetX = focusPointX / 8 * 8; // Ensure the offset is a multiple of 8
                    var offsetY = focusPointY / 8 * 8; // Ensure the offset is a multiple of 8
                    controller.SetAoiOffsetX(offsetX);
                    controller.SetAoiOffsetY(offsetY);
                    controller.ExecuteOeAutofocus();
                }


            });
        }
    }

    /// <summary>
    /// Takes the first run of digits from the text of the reported AOI size; a text containing 256
    /// yields 256. Cameras without the second autofocus feature set, or text with no digits, get
    /// 128.
    /// </summary>
    public int GetFocusRectangleSize()
    {
        var ctrl = ControllerHolder.GetController(WidgetId.ElectronicId);
        if (ctrl.IsOeAutofocusPresent())
        {
            var match = Regex.Match(ctrl.GetAutofocusAOISize().ToString(), @"\d+");
            if (match.Success)
            {
                return int.Parse(match.Value);
            }
        }
        return 128; // Default size if no match is found or autofocus is not present
    }

    public void UpdateFocalPower()
    {
        // Other widgets sharing this electronic receive this event and refresh their focal power
        // values.
        InvokeSharedEvent((long)EGenICamLensControlWidgetEvent.UpdateFocalPower);
    }
}
