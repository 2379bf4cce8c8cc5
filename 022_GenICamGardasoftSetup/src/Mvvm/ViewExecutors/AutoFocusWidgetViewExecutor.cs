/*
 * Runs an autofocus widget. It loads a distortion calibration and an optional color-correction
 * table from JSON files in the user's application-data folder and saves them there, and it builds
 * the widget model with its context-menu actions. Each grabbed camera frame is shown in the live
 * view, after optional color correction, undistortion and grayscale conversion. StartAutofocus
 * checks the requested region, then on a background task pauses device polling, runs the autofocus
 * service with callbacks that grab images and drive the lens, and writes the results into the
 * model's plots before it restores the camera and polling. The other public members are small
 * view-model commands that read or set model flags, query the lens driver and camera limits, or
 * store the result folder; most changes reach the view through PropagateModelChange.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GeneralAutofocusSetup.Device;
using GeneralAutofocusSetup.Services;
using GeneralModuleCore.Services;
using GeneralModuleUi.Holders;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Services;
using GenICamGardasoftSetup.Holders;
using GenICamGardasoftSetup.Module;
using GenICamGardasoftSetup.Mvvm.Models;
using GenICamGardasoftSetup.Mvvm.ViewModels;
using GenICamGardasoftSetup.Resources;
using GenICamModuleSdk.Device;
using GenICamModuleSdk.Utils;
using ICC4cPwmSdk.Device;
using ICC4cPwmSdk.Dtos;
using LiveCharts.Defaults;
using Newtonsoft.Json;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using LorsaLix;
using LorsaLix.Dtos;
using PelmeTia;
using Unity;
using Unity.Interception.Utilities;

namespace GenICamGardasoftSetup.Mvvm.ViewExecutors
{
    /// <summary>
    /// Keeps the widget's model, the active calibration and a reused image buffer as shared state
    /// between the view-model calls, the autofocus background task and the frame callback.
    /// </summary>
    public class AutoFocusWidgetViewExecutor
        : AbstractWidgetViewExecutor<AutoFocusWidgetModel>,
            IAutoFocusWidgetViewExecutor
    {
        /// <summary>
        /// Starts from the default camera matrix and distortion coefficients, so undistortion has
        /// values even when no calibration file loads. A loaded file or a reset replaces this
        /// object, and SaveFaceDetectionConfigIntoFile writes it back as JSON.
        /// </summary>
        private CameraCalibration _cameraCalibration = new CameraCalibration(
            GenICamGardasoftSetupConstants.DefaultMtx,
            GenICamGardasoftSetupConstants.DefaultDist
        );

        /// <summary>
        /// Buffer for the processed live-view frame. OnImageGrab disposes it and makes a new one on
        /// each frame that needs undistortion or grayscale conversion.
        /// </summary>
        private Mat _image = CreateMat();
        /// <summary>
        /// A 3x3 camera matrix and a 1x5 distortion vector, rebuilt by LoadCameraCalibration from
        /// _cameraCalibration. They are null until PostConstructor runs, and OnImageGrab
        /// dereferences them without a check.
        /// </summary>
        private Mat? _mtx;
        private Mat? _dist;
        /// <summary>
        /// Per-channel correction factors loaded from JSON. Null means no correction is possible,
        /// and SetColorCorrectionAvailable then turns the feature off.
        /// </summary>
        private ColorCorrectionMat? _colorCorrection;
        /// <summary>
        /// Only stored and clamped in this class, then handed back to the view model.
        /// </summary>
        private int _selectedFullScreenMonitorIndex;

        /// <summary>
        /// Filled by Unity property injection; the null! initializers only silence nullable
        /// warnings until injection has run.
        /// </summary>
        [Dependency]
        public IGenICamGardasoftSetupControllerHolder ControllerHolder { private get; set; } = null!;

        [Dependency]
        public IFileHandlerManager FileHandlerManager { private get; set; } = null!;

        [Dependency]
        public IFileSystemProviderManager FileSystemProviderManager { private get; set; } = null!;

        [Dependency]
        public IAutofocusServiceManager AutofocusService { private get; set; } = null!;

        [Dependency]
        public IPollingPauseManager PollingPauseManager { private get; set; } = null!;

        [Dependency]
        public IRequiredElectronicsHolder RequiredElectronicsHolder { private get; set; } = null!;


        /// <summary>
        /// The order matters here. Native OpenCV libraries load first. The calibration comes from
        /// the stored file, and if that fails the defaults are written so the file exists on the
        /// next start. Only after that are the matrices built from whichever calibration won.
        /// </summary>
        public override void PostConstructor()
        {
            OpenCvSharpNativeLibraryLoader.EnsureLoaded();

            // The path is the application-data folder, a fixed subfolder and a constant file name.
            // When reading or parsing fails, _cameraCalibration keeps the defaults from its
            // initializer.
            if (!TryToLoadAutofocusConfig(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\" + GenICamGardasoftSetupConstants.AutofocusDistortionCalibrationFilePath))
            {
                SaveFaceDetectionConfigIntoFile();
            }
            LoadCameraCalibration();
            // The result is ignored: a missing or bad file just leaves _colorCorrection null, so
            // color correction stays unavailable.
            TryToLoadAutofocusColorCorrectionConfig(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\" + GenICamGardasoftSetupConstants.AutofocusColorCalibrationFilePath);

            // Each context-menu entry pairs a localized label with a constant id, and those ids
            // select the cases in ExecuteMenuItem. The remaining arguments start the model at zero
            // or false, with three empty point lists that the plot updates later clear and refill.
            Model = new AutoFocusWidgetModel(
                new[]
                {
                    new ActionButtonContextMenuItem(
                        GenICamGardasoftSetup.Resources.Localization.MenuItem_SetDistortionCalibration,
                        GenICamGardasoftSetupConstants.MenuItem_SetAutofocusCalibration
                    ),
                    new ActionButtonContextMenuItem(
                        GenICamGardasoftSetup.Resources.Localization.MenuItem_SetColorCorrection,
                        GenICamGardasoftSetupConstants.MenuItem_SetColorCorrection
                    ),
                    new ActionButtonContextMenuItem(
                        GenICamGardasoftSetup.Resources.Localization.MenuItem_ResetCalibration,
                        GenICamGardasoftSetupConstants.MenuItem_ResetCalibration
                    )
                },
                0.0f,
                true,
                new List<ObservablePoint>(),
                new List<ObservablePoint>(),
                new List<ObservablePoint>(),
                false,
                false
            );
        }

        /// <summary>
        /// Reads the whole file, deserializes a ColorCorrection and converts it to matrix form. Any
        /// exception returns false, including a null result, which fails at items!. When
        /// saveToAppData is true the chosen file is also copied over the stored one so it loads at
        /// the next start. A failing copy still returns false, although _colorCorrection has
        /// already been replaced by then.
        /// </summary>
        private bool TryToLoadAutofocusColorCorrectionConfig(string file, bool saveToAppData = false)
        {
            try
            {
                using (var r = new StreamReader(file))
                {
                    var json = r.ReadToEnd();
                    var items = JsonConvert.DeserializeObject<ColorCorrection>(json);
                    _colorCorrection = items!.ToMat();
                }
                if (saveToAppData)
                {
                    // The stored file has to be deleted first because File.Copy without the
                    // overwrite flag throws when the target exists.
                    var pathWithoutExtension = RemoveColorCorrectionConfigFile();
                    File.Copy(file, pathWithoutExtension);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the stored color-correction file if it exists and returns its full path, so a
        /// caller can copy a new file to the same place.
        /// </summary>
        private static string RemoveColorCorrectionConfigFile()
        {
            string pathWithoutExtension = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\" + GenICamGardasoftSetupConstants.AutofocusColorCalibrationFilePath;
            if (File.Exists(pathWithoutExtension))
            {
                File.Delete(pathWithoutExtension);
            }

            return pathWithoutExtension;
        }

        /// <summary>
        /// Wraps the calibration arrays as double-precision OpenCV matrices: a 3x3 camera matrix
        /// and a 1x5 vector of five distortion coefficients. It must run again after every change
        /// to _cameraCalibration, or undistortion keeps using the old values.
        /// </summary>
        private void LoadCameraCalibration()
        {
            _mtx = Mat.FromPixelData(3, 3, MatType.CV_64FC1, _cameraCalibration.Mtx);
            _dist = Mat.FromPixelData(1, 5, MatType.CV_64FC1, _cameraCalibration.Dist);
        }

        /// <summary>
        /// The id comes from the chosen context-menu entry, and unknown ids are ignored. The
        /// read-current entry exists only after IsIcc4cController has added it; choosing it just
        /// sets a flag that is passed to the view.
        /// </summary>
        public override void ExecuteMenuItem(int actionItemId)
        {
            switch (actionItemId)
            {
                case GenICamGardasoftSetupConstants.ReadMinMAxCurrentMenuItem:
                    SetUpdateCurrentRange(true);
                    break;
                case GenICamGardasoftSetupConstants.MenuItem_SetAutofocusCalibration:
                    LoadAutofocusCalibration();
                    break;
                case GenICamGardasoftSetupConstants.MenuItem_SetColorCorrection:
                    LoadAutofocusColorCorrectionConfig();
                    break;
                // A reset restores the default calibration, rebuilds the matrices and overwrites
                // the stored file with the defaults. It also deletes and clears the color
                // correction, so the next frame marks correction unavailable and switches it off.
                case GenICamGardasoftSetupConstants.MenuItem_ResetCalibration:
                    _cameraCalibration = new CameraCalibration(
                        GenICamGardasoftSetupConstants.DefaultMtx,
                        GenICamGardasoftSetupConstants.DefaultDist
                    );
                    LoadCameraCalibration();
                    SaveFaceDetectionConfigIntoFile();
                    RemoveColorCorrectionConfig();
                    break;
            }
        }

        /// <summary>
        /// Lets the user pick a JSON file. If the returned path cannot be read or parsed, the error
        /// notification is shown and the previous table stays in memory.
        /// </summary>
        private void LoadAutofocusColorCorrectionConfig()
        {
            var file = FileHandlerManager.GetFilePathWithOpenFileDialog(".json", "Json-Files (.json)|*.json");

            if (!TryToLoadAutofocusColorCorrectionConfig(file, true))
            {
                ShowNotification(
                    GenICamGardasoftSetup.Resources.Localization.ConfigFailed,
                    ENotificationType.Error
                );
            }
            else
            {
                ShowNotification(
                    GenICamGardasoftSetup.Resources.Localization.ConfigLoaded,
                    ENotificationType.Info
                );
            }
        }

        /// <summary>
        /// Clearing the field is what makes SetColorCorrectionAvailable turn correction off on the
        /// next frame.
        /// </summary>
        private void RemoveColorCorrectionConfig()
        {
            string pathWithoutExtension = RemoveColorCorrectionConfigFile();
            _colorCorrection = null;
        }

        /// <summary>
        /// On success it rebuilds the matrices, notifies the user and then saves the calibration so
        /// it survives a restart. On failure the previous calibration and its matrices remain in
        /// use.
        /// </summary>
        private void LoadAutofocusCalibration()
        {
            const string filter = "Json-Files (.json)|*.json";
            const string fileEnding = ".json";
            var file = FileHandlerManager.GetFilePathWithOpenFileDialog(fileEnding, filter);

            if (TryToLoadAutofocusConfig(file))
            {
                LoadCameraCalibration();
                ShowNotification(
                    GenICamGardasoftSetup.Resources.Localization.ConfigLoaded,
                    ENotificationType.Info
                );
                SaveFaceDetectionConfigIntoFile();
            }
            else
            {
                ShowNotification(
                    GenICamGardasoftSetup.Resources.Localization.ConfigFailed,
                    ENotificationType.Error
                );
            }
        }

        /// <summary>
        /// A null deserialization result, as from JSON text "null", is turned into an exception.
        /// That way every failure returns false and keeps the previous calibration.
        /// </summary>
        private bool TryToLoadAutofocusConfig(string file)
        {
            try
            {
                using var r = new StreamReader(file);
                var json = r.ReadToEnd();
                var items = JsonConvert.DeserializeObject<CameraCalibration>(json);
                _cameraCalibration = items ?? throw new InvalidDataException();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the current calibration as indented JSON to the application-data file and creates
        /// the folder first if needed. Any exception is swallowed, so a failed write only means the
        /// calibration is not restored at the next start.
        /// </summary>
        private void SaveFaceDetectionConfigIntoFile()
        {
            try
            {
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\"))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\");
                }
                string pathWithoutExtension = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\" + GenICamGardasoftSetupConstants.AutofocusDistortionCalibrationFilePath;
                string json = JsonConvert.SerializeObject(_cameraCalibration, Formatting.Indented);
                FileSystemProviderManager.WriteToFile(pathWithoutExtension, json);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only the validation runs on the caller's thread. The button is disabled, the region is
        /// checked, and the sweep is queued on a background task while the method returns at once.
        /// Results reach the view later through model updates made by that task.
        /// </summary>
        public void StartAutofocus(
            int focusPointX,
            int focusPointY,
            int pixelWidth,
            int pixelHeight,
            int settleTime,
            float minFocalPower,
            float maxFocalPower,
            float fineSweepDelta,
            float coarseSweepDelta,
            string savePath,
            EAutofocusSavingOptions savingOption,
            float frameConstContinous,
            float fineSweepConstant,
            float coarseSweepTriggerTimeShift,
            float coarseSweepShiftSteps,
            float exposureTimeAF
        )
        {
            Model.CoarseSweepDelta = coarseSweepDelta;
            Model.FineSweepDelta = fineSweepDelta;
            Model.ButtonEnabled = false;
            PropagateModelChange(Model);

            // The limits come from SetPixelSizeLimits. For example, with a minimum width of 64 and
            // a maximum of 2048, a request 32 pixels wide is rejected, and the button is enabled
            // again without starting a run.
            if (pixelWidth < Model.MinimumPixelWidth
                || pixelHeight < Model.MinimumPixelHeight
                || pixelHeight > Model.MaximumPixelHeight
                || pixelWidth > Model.MaximumPixelWidth)
            {
                ShowNotification(
                    string.Format(GenICamGardasoftSetup.Resources.Localization.AutofocusWidgetView_AreaSizeError,
                        Model.MinimumPixelWidth,
                        Model.MinimumPixelHeight,
                        Model.MaximumPixelWidth,
                        Model.MaximumPixelHeight),
                    ENotificationType.Error);
                Model.ButtonEnabled = true;
                PropagateModelChange(Model);
                return;
            }

            var stopwatch = new Stopwatch();
            Task.Run(() =>
            {
                // Polling of every required device is paused for the whole run. The finally block
                // restarts it even when the autofocus throws.
                foreach (var id in RequiredElectronicsHolder.GetRequiredElectronics())
                {
                    PollingPauseManager.PausePolling(id);
                }

                var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
                try
                {
                    stopwatch.Start();
                    // Only this kind of camera is stopped before the sweep, but
                    // ResetCameraProperties later calls Start for any camera.
                    if (controller.CameraController.IsGenIcam())
                    {
                        controller.CameraController.Stop();
                    }

                    // The service gets callbacks rather than devices alone: one grabs a frame,
                    // cropped in software when the crop flag is set, and one sets the lens through
                    // SetDiopterValue. The save path is passed only when all images are to be
                    // saved, and software cropping is requested when the model asks for it or the
                    // camera is not GenICam.
                    var autofocus = AutofocusService.Autofocus(
                        new AutofocusParameters(
                            controller.CameraController.GetGenICamDeviceController(),
                            controller.LensDriver,
                            () => GetImage(controller.CameraController, pixelWidth, pixelHeight, focusPointX, focusPointY, Model.SkipImageCropOnCamera),
                            focusPointX,
                            focusPointY,
                            pixelWidth,
                            pixelHeight,
                            value => SetDiopterValue(controller.LensDriver, value),
                            settleTime,
                            minFocalPower,
                            maxFocalPower,
                            fineSweepDelta,
                            coarseSweepDelta,
                            savingOption == EAutofocusSavingOptions.SaveAllImages ? savePath : null,
                            Model.SkipImageCropOnCamera || !controller.CameraController.IsGenIcam(),
                            Model.IsFastAutoFocusEnabled,
                            Model.IsCurrent,
                            frameConstContinous,
                            fineSweepConstant,
                            coarseSweepTriggerTimeShift,
                            coarseSweepShiftSteps,
                            exposureTimeAF)
                    );
                    stopwatch.Stop();

                    // For SaveResult, the full-frame settings are restored and the camera
                    // restarted first. Then one frame is grabbed and saved as AutofocusResult.png
                    // in savePath. A frame that is not single-channel 8-bit is treated as BGR and
                    // converted to gray.
                    if (savingOption == EAutofocusSavingOptions.SaveResult)
                    {
                        ResetCameraProperties(controller);
                        var image = GetImage(controller.CameraController);
                        if (!image.Type().Equals(MatType.CV_8UC1))
                        {
                            Mat gray = new Mat();
                            Cv2.CvtColor(image, gray, ColorConversionCodes.BGR2GRAY);
                            var bitmap = gray.ToBitmap();
                            bitmap.Save(savePath + "\\AutofocusResult.png");
                        }
                        else
                        {
                            var bitmap = image.ToBitmap();
                            bitmap.Save(savePath + "\\AutofocusResult.png");
                        }
                    }

                    // Reached only after a successful run; on failure the plots and best focus
                    // keep their previous values.
                    UpdateModel(autofocus, minFocalPower, maxFocalPower);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                finally
                {
                    // The stopwatch is still running when an exception left the run early.
                    // Stopping it here means the elapsed time also covers failed runs, and
                    // UpdateElapsed enables the button again in every case.
                    if (stopwatch.IsRunning)
                    {
                        stopwatch.Stop();
                    }

                    UpdateElapsed(stopwatch);
                    ResetCameraProperties(controller);

                    foreach (var id in RequiredElectronicsHolder.GetRequiredElectronics())
                    {
                        PollingPauseManager.RestartPolling(id);
                    }
                }
            });
            stopwatch.Reset();
        }

        /// <summary>
        /// In current mode the value is in mA, as SetCurrent takes it.
        /// </summary>
        private void SetDiopterValue(IGeneralSetupLensDriver controller, float value)
        {
            // In focal-power mode the value goes to SetDiopter instead. IsCurrent is read on each
            // call, so it follows the model flag at the moment each sweep step runs.
            if (Model.IsCurrent)
            {
                controller.SetCurrent(value);
            } else
            {
                controller.SetDiopter(value);
            }
        }

        /// <summary>
        /// Grabs one frame and crops it in software only when asked to and both sizes are non-zero.
        /// The focus point is the top-left corner of the crop: point (100, 50) with size 200x100
        /// takes rows 50 to 150 and columns 100 to 300. With the default arguments the full frame
        /// is returned.
        /// </summary>
        private Mat GetImage(
            IGeneralSetupCamera cameraController,
            int width = 0,
            int height = 0,
            int offsetX = 0,
            int offsetY = 0,
            bool skipImageCropOnCamera = false
        )
        {
            var image = cameraController.GetImage();
            if (skipImageCropOnCamera && width != 0 && height != 0)
            {
                return image.SubMat(offsetY, offsetY + height, offsetX, offsetX + width);
            }

            return image;
        }

        /// <summary>
        /// Ends a run: it stores the elapsed milliseconds and enables the start button again in one
        /// propagation.
        /// </summary>
        private void UpdateElapsed(Stopwatch stopwatch)
        {
            Model.TimeNeededMiliseconds = stopwatch.ElapsedMilliseconds;
            Model.ButtonEnabled = true;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// BestFocus is rounded to three decimals and must be set before UpdatePlotValues, which
        /// centers its windows on it. UpdatePlots is true for exactly one propagation as a redraw
        /// signal, then reset without another propagation.
        /// </summary>
        private void UpdateModel(AutofocusResults autofocus, float minFocalPower, float maxFocalPower)
        {
            Model.BestFocus = (float)Math.Round(autofocus.BestFocus, 3);

            UpdatePlotValues(autofocus, minFocalPower, maxFocalPower);
            UpdateMeasuredValuesInPlot(autofocus);

            Model.UpdatePlots = true;

            PropagateModelChange(Model);

            Model.UpdatePlots = false;
        }

        /// <summary>
        /// For this camera type, pixel size and offset are reset through the service, which keeps
        /// the exposure time across the reset. The camera is then started for any type. This runs
        /// after SaveResult and again in the finally block.
        /// </summary>
        private void ResetCameraProperties(IGenICamGardasoftController controller)
        {
            if (controller.CameraController.IsGenIcam())
            {
                AutofocusService.MaintainExposureTime(controller.CameraController.GetGenICamDeviceController(), () => controller.CameraController.GetGenICamDeviceController().ResetPixelSizeAndOffset());
            }
            controller.CameraController.Start();
        }

        /// <summary>
        /// An over-exposure gets a warning with its own message. Every other exception shows the
        /// same generic failure error, and the exception's details are not shown.
        /// </summary>
        private void HandleException(Exception exception)
        {
            if (exception is OverExposureException)
            {
                ShowNotification(
                    GeneralAutofocusSetup.Resources.Localization.Localization.AutofocusWidgetView_OverExposureError,
                    ENotificationType.Warning
                );
            }
            else
            {
                ShowNotification(
                    GeneralAutofocusSetup.Resources.Localization.Localization.AutofocusWidgetView_AutofocusFailed,
                    ENotificationType.Error
                );
            }
        }

        /// <summary>
        /// Both lists are rebuilt from scratch with values rounded to three decimals: 1.23456
        /// becomes 1.235. Each loop indexes the power and contrast lists with the same index, so
        /// their lengths are expected to match.
        /// </summary>
        private void UpdateMeasuredValuesInPlot(AutofocusResults autofocus)
        {
            Model.FineSweepPlotValues.Clear();
            for (int i = 0; i < autofocus.FineSweepPoints.OpticalPower.Count; i++)
            {
                var point = new ObservablePoint
                {
                    X = Math.Round(autofocus.FineSweepPoints.OpticalPower[i] * 1000) / 1000,
                    Y = Math.Round(autofocus.FineSweepPoints.Contrast[i] * 1000) / 1000
                };
                Model.FineSweepPlotValues.Add(point);
            }

            Model.RealPlotValues.Clear();
            for (int i = 0; i < autofocus.FftContrastPoints.Contrast.Count; i++)
            {
                var point = new ObservablePoint
                {
                    X = Math.Round(autofocus.FftContrastPoints.OpticalPower[i] * 1000) / 1000,
                    Y = Math.Round(autofocus.FftContrastPoints.Contrast[i] * 1000) / 1000
                };
                Model.RealPlotValues.Add(point);
            }
        }

        /// <summary>
        /// Thins the fitted curve so it is dense near the best focus and sparse far from it. The
        /// reference step is range divided by point count: a range of -2 to 8 with 10000 points
        /// gives 0.001. Points within ±0.1 of the best focus are all kept, then every 5th up to
        /// ±0.2, every 10th up to ±0.5, and every 100th beyond that.
        /// </summary>
        private void UpdatePlotValues(AutofocusResults autofocus, float minFocalPower, float maxFocalPower)
        {
            Model.PlotPoints.Clear();
            int stepping;
            float rangeSize = maxFocalPower - minFocalPower;
            float referenceStepSize = rangeSize / autofocus.FittedPlotValues.OpticalPower.Count;

            // Every branch assigns stepping before the increment. The stride is chosen from the
            // current point, so a long jump can pass the edge of a denser window. With no points
            // the loop does not run.
            for (int i = 0; i < autofocus.FittedPlotValues.OpticalPower.Count; i += stepping)
            {
                if (autofocus.FittedPlotValues.OpticalPower[i] > Model.BestFocus - referenceStepSize * 500d
                    && autofocus.FittedPlotValues.OpticalPower[i] < Model.BestFocus + referenceStepSize * 500d)
                {
                    if (autofocus.FittedPlotValues.OpticalPower[i] > Model.BestFocus - referenceStepSize * 200d
                        && autofocus.FittedPlotValues.OpticalPower[i] < Model.BestFocus + referenceStepSize * 200d)
                    {
                        if (autofocus.FittedPlotValues.OpticalPower[i] > Model.BestFocus - referenceStepSize * 100d
                            && autofocus.FittedPlotValues.OpticalPower[i] < Model.BestFocus + referenceStepSize * 100d)
                        {
                            stepping = 1;
                        }
                        else
                        {
                            stepping = 5;
                        }
                    }
                    else
                    {
                        stepping = 10;
                    }
                }
                else
                {
                    stepping = 100;
                }

                Model.PlotPoints.Add(new ObservablePoint()
                {
                    X = Math.Round(autofocus.FittedPlotValues.OpticalPower[i] * 1000) / 1000,
                    Y = Math.Round(autofocus.FittedPlotValues.Contrast[i] * 1000) / 1000
                });
            }
        }

        public void MagLengthIsCheckedChanged(bool value)
        {
            Model.MagLengthIsChecked = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Both measurements use the same formula, the pixel diagonal divided by the other value,
        /// rounded to three decimals. For example, pixels 300 and 400 give a diagonal of 500, and
        /// with a magnification of 2 that gives a length of 250.
        /// </summary>
        public double CalculateLengthOfObject(double pixelX, double pixelY, double mag)
        {
            return CalculateOppositeMeasurementValue(pixelX, pixelY, mag);
        }

        public double CalculateMag(double pixelX, double pixelY, double length)
        {
            return CalculateOppositeMeasurementValue(pixelX, pixelY, length);
        }

        private double CalculateOppositeMeasurementValue(
            double pixelX,
            double pixelY,
            double measurement
        )
        {
            // A measurement of zero makes the division return infinity, or NaN when the pixel
            // diagonal is also zero.
            double pixelLength = Math.Sqrt(Math.Pow(pixelX, 2) + Math.Pow(pixelY, 2));
            return Math.Round(pixelLength / measurement, 3);
        }

        public void InvalidLengthInput()
        {
            ShowNotification(
                GenICamGardasoftSetup.Resources.Localization.InvalidLengthInput,
                ENotificationType.Error
            );
        }

        public void InvalidMagInput()
        {
            ShowNotification(
                GenICamGardasoftSetup.Resources.Localization.InvalidMagInput,
                ENotificationType.Error
            );
        }

        public void ShowNotificationFromViewModel(string text, ENotificationType notificationType)
        {
            ShowNotification(text, notificationType);
        }

        /// <summary>
        /// Resets pixel size and offset outside an autofocus run while keeping the exposure time.
        /// It does nothing when there is no device controller.
        /// </summary>
        public void ResetPixelSize()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var cameraController = controller.CameraController.GetGenICamDeviceController();

            if (cameraController != null)
            {
                AutofocusService.MaintainExposureTime(cameraController, () => cameraController.ResetPixelSizeAndOffset());
            }
        }

        /// <summary>
        /// A null folder path returns null without touching the file. Otherwise the path is written
        /// as UTF-8 to result_save_path.txt, which LoadPathFromFile reads back. Any file error is
        /// swallowed, and the chosen path is still returned.
        /// </summary>
        public string SelectSavingFolder()
        {
            var path = FileHandlerManager.GetFolderPath();
            if (path != null)
            {
                try
                {
                    if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\"))
                    {
                        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\");
                    }

                    if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\result_save_path.txt"))
                    {
                        File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\result_save_path.txt");
                    }

                    using (FileStream fs = File.Create(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\result_save_path.txt"))
                    {
                        byte[] bytes = new System.Text.UTF8Encoding(true).GetBytes(path);
                        fs.Write(bytes, 0, bytes.Length);
                    }
                }
                catch
                {
                }
            }

            return path;
        }

        /// <summary>
        /// Returns the lens driver's current range, except that a UPOC device on an Ecc controller
        /// gives -120 to 120. An Ecc controller reports only the product type of channel 1, while
        /// other controllers list all connected types; the override applies only to the Ecc case.
        /// </summary>
        public (float, float) GetCurrentRangeValues()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var (lensDriverMin, lensDriverMax) = controller.LensDriver.ReadMinimumMaximumCurrent();
            List<EConnectedDeviceType> connectedDeviceTypes = new List<EConnectedDeviceType>();
            if (!controller.LensDriver.GetController().IsEcc())
                connectedDeviceTypes = controller.LensDriver.GetController().GetConnectedDeviceTypes();
            else
                connectedDeviceTypes.Add(controller.LensDriver.GetController().GetProductType(EChannel.Channel1));
            if (connectedDeviceTypes.Contains(EConnectedDeviceType.UPOC) && controller.LensDriver.GetController().IsEcc())
                return (-120f, 120f);
            return (lensDriverMin, lensDriverMax);
        }

        /// <summary>
        /// Besides answering, each call that returns true appends the read-current entry to the
        /// context menu, so a second such call adds a second entry.
        /// </summary>
        public bool IsIcc4cController()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            bool isIcc4C = controller.LensDriver.IsIcc4cController();
            if (isIcc4C)
            {
                Model.ActionList = Model.ActionList.Add(new ActionButtonContextMenuItem(GenICamGardasoftSetup.Resources.Localization.ReadMinMaxCurrent, GenICamGardasoftSetupConstants.ReadMinMAxCurrentMenuItem));
            }
            return isIcc4C;
        }

        public void SetIsCurrent(bool isCurrent)
        {
            // This is not propagated; the flag is read at the next lens setting, autofocus run or
            // fast-autofocus setup.
            Model.IsCurrent = isCurrent;
        }

        public void SetUpdateCurrentRange(bool value)
        {
            // When true, the view model is asked to read the current range again through
            // GetCurrentRangeValues.
            Model.UpdateCurrentRange = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Returns the first line of the stored folder file, or an empty string when the file is
        /// missing, unreadable or empty.
        /// </summary>
        public string LoadPathFromFile()
        {
            try
            {
                using (var r = new StreamReader(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\result_save_path.txt"))
                {
                    var path = r.ReadLine();
                    return path ?? string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public void SetSkipImageCropOnCamera(bool value)
        {
            // This is not propagated; it takes effect at the next autofocus run.
            Model.SkipImageCropOnCamera = value;
        }

        public bool IsGenICam()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            return controller.CameraController.IsGenIcam();
        }

        public void SetMonochrome(bool value)
        {
            Model.IsMonochrome = value;
            PropagateModelChange(Model);
        }

        public void SetDistortion(bool value)
        {
            Model.IsDistorted = value;
            PropagateModelChange(Model);
        }

        public void SetColorCorrection(bool value)
        {
            Model.IsColorCorrectionEnabled = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Channel 1's signal generator is set up on every call, whatever the value: its unit
        /// follows IsCurrent, with one cycle and a 0.05 trigger duty cycle. Set IsCurrent before
        /// toggling this, or the generator keeps the other unit.
        /// </summary>
        public void SetFastAutoFocus(bool value)
        {
            var lens = ControllerHolder.GetController(WidgetId.ElectronicId).LensDriver.GetController();
            lens.SetInputSignalSignalGeneratorUnit(EChannel.Channel1, Model.IsCurrent ? ELensUnitType.Current : ELensUnitType.FocalPower);
            lens.SetInputSignalSignalGeneratorCycles(EChannel.Channel1, 1);
            lens.SetInputSignalSignalGeneratorTriggerDutyCycle(EChannel.Channel1, 0.05f);
            Model.IsFastAutoFocusEnabled = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Labels read as "device name WxH", with " (Primary)" added for the primary screen. The
        /// list keeps the order of AllScreens, so its indexes match the ones
        /// SetSelectedFullScreenMonitorIndex clamps.
        /// </summary>
        public IReadOnlyList<string> GetAvailableFullScreenMonitors()
        {
            var monitors = new List<string>();
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                string primaryFlag = screen.Primary ? " (Primary)" : string.Empty;
                monitors.Add($"{screen.DeviceName} {screen.Bounds.Width}x{screen.Bounds.Height}{primaryFlag}");
            }

            return monitors;
        }

        public int GetSelectedFullScreenMonitorIndex()
        {
            return _selectedFullScreenMonitorIndex;
        }

        public void SetSelectedFullScreenMonitorIndex(int monitorIndex)
        {
            var screens = System.Windows.Forms.Screen.AllScreens;
            if (screens.Length == 0)
            {
                _selectedFullScreenMonitorIndex = 0;
                return;
            }

            // With three screens, index 5 becomes 2 and -1 becomes 0.
            int clampedIndex = Math.Max(0, Math.Min(monitorIndex, screens.Length - 1));
            _selectedFullScreenMonitorIndex = clampedIndex;
        }

        public void RotateImageLeft()
        {
            // Steps of 90 degrees, kept in the range 0 to below 360 by NormalizeRotation.
            SetImageRotation(Model.RotationAngle - 90d);
        }

        public void RotateImageRight()
        {
            SetImageRotation(Model.RotationAngle + 90d);
        }

        public void PresetFastAutoFocus(float exposureTimeAF, float diopterStart, float diopterEnd, int lensSettleTime, float coarseSweepDelta, float frameConstContinous, float coarseSweepTriggerTimeShift)
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // Forwards the inputs unchanged to the service together with the lens driver and
            // camera device controller.
            AutofocusService.PresetFastAutoFocus(controller.LensDriver, controller.CameraController.GetGenICamDeviceController(), exposureTimeAF, diopterStart, diopterEnd, lensSettleTime, coarseSweepDelta, frameConstContinous, coarseSweepTriggerTimeShift);
        }

        public bool SkipImageCropOnCamera()
        {
            return Model.SkipImageCropOnCamera;
        }

        private void SetImageRotation(double rotationAngle)
        {
            Model.RotationAngle = NormalizeRotation(rotationAngle);
            PropagateModelChange(Model);
        }

        /// <summary>
        /// The C# remainder keeps the dividend's sign, so -90 % 360 is -90, which becomes 270; 450
        /// becomes 90.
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

        /// <summary>
        /// Lists the lens units on offer: Current always, and FocalPower unless a UPOC device is
        /// among the connected types.
        /// </summary>
        public List<string> CheckConnectedDeviceType()
        {
            var returnList = new List<string> { GenICamGardasoftSetup.Resources.Localization.Current };
            var lensDriver = ControllerHolder.GetController(WidgetId.ElectronicId).LensDriver;
            var controller = lensDriver.GetController();
            List<EConnectedDeviceType> connectedDeviceTypes = new List<EConnectedDeviceType>();
            if (controller.IsEcc())
                connectedDeviceTypes.Add(controller.GetProductType(EChannel.Channel1));
            else
                connectedDeviceTypes = controller.GetConnectedDeviceTypes();
            if (!connectedDeviceTypes.Contains(EConnectedDeviceType.UPOC))
                returnList.Add(GenICamGardasoftSetup.Resources.Localization.FocalPower);
            return returnList;
        }

        /// <summary>
        /// These limits are the bounds StartAutofocus checks the requested region against.
        /// </summary>
        public void SetPixelSizeLimits()
        {
            var cameraController = ControllerHolder.GetController(WidgetId.ElectronicId).CameraController;
            Model.MinimumPixelWidth = cameraController.GetWidthMin();
            Model.MinimumPixelHeight = cameraController.GetHeightMin();
            Model.MaximumPixelHeight = cameraController.GetHeightMax();
            Model.MaximumPixelWidth = cameraController.GetWidthMax();
        }

        /// <summary>
        /// Besides returning the focal-power range, it subscribes OnImageGrab and starts the
        /// camera, which begins the live view. Software cropping is turned on for cameras that are
        /// not GenICam.
        /// </summary>
        public (float, float) SetRangeValues()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var (lensDriverMin, lensDriverMax) = controller.LensDriver.ReadMinimumMaximumFocalPower();
            controller.CameraController.AddOnImageGrabbed(OnImageGrab);
            controller.CameraController.Start();
            Model.SkipImageCropOnCamera = !controller.CameraController.IsGenIcam();
            return (lensDriverMin, lensDriverMax);
        }

        /// <summary>
        /// Unlike the other controller lookups, this one tolerates a missing controller by doing
        /// nothing.
        /// </summary>
        public void WidgetClose()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            if (controller == null)
                return;
            controller.CameraController.Stop();
        }

        public void WidgetReopen()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            controller.CameraController.Start();
        }

        /// <summary>
        /// The availability check runs first, so correction is switched off before a missing or
        /// mismatched table could be used. Plain frames go straight to a bitmap, and otherwise the
        /// frame is copied into _image for undistortion and grayscale conversion. Freezing the
        /// bitmap lets the view use it from another thread.
        /// </summary>
        private void OnImageGrab(Mat mat)
        {
            SetColorCorrectionAvailable(mat.Width, mat.Height);
            bool corrected = false;
            if (Model.IsColorCorrectionEnabled)
            {
                // DoColorCorrection disposes the incoming frame and returns a new Mat, which is
                // disposed at the end of this method.
                mat = DoColorCorrection(mat);
                corrected = true;
            }

            if (!Model.IsMonochrome && !Model.IsDistorted)
            {
                var bitmapSource = LorsaLixConstants.ImageSourceFromBitmap(mat.ToBitmap());
                bitmapSource.Freeze();
                Model.LiveViewImage = bitmapSource;
                PropagateModelChange(Model);
            }
            else
            {
                _image.Dispose();
                _image = CreateMat();

                mat.CopyTo(_image);

                if (Model.IsDistorted)
                {
                    // Alpha 1 keeps every source pixel and reports the region of valid pixels in
                    // region, which is used after undistortion to cut away the empty border.
                    Mat newMtx = Cv2.GetOptimalNewCameraMatrix(_mtx!, _dist!, new Size(_image.Width, _image.Height), 1, new Size(_image.Width, _image.Height), out Rect region);
                    Mat temp = new Mat();
                    Cv2.Undistort(
                        _image,
                        temp,
                        _mtx!,
                        _dist!,
                        newMtx
                    );
                    newMtx.Dispose();
                    // Shrinks one side of the valid region to match the frame's aspect ratio. For
                    // a 1000x500 frame and a 900x400 region, 0.9 is greater than 0.8, so the width
                    // becomes 400 × 2 = 800 and the region becomes 800x400 at the same origin.
                    if (region.Width / (double)_image.Width > region.Height / (double)_image.Height)
                    {
                        region.Width = (int)(region.Height * (_image.Width / (double)_image.Height));
                    }
                    else
                    {
                        region.Height = (int)(region.Width * (_image.Height / (double)_image.Width));
                    }
                    _image.Dispose();
                    _image = new Mat(temp, region);
                    temp.Dispose();
                }

                if (Model.IsMonochrome)
                {
                    Mat gray = new Mat();
                    Cv2.CvtColor(_image, gray, ColorConversionCodes.BGR2GRAY);
                    _image.Dispose();
                    _image = gray;
                }

                var bitmapSource2 = LorsaLixConstants.ImageSourceFromBitmap(_image.ToBitmap());
                bitmapSource2.Freeze();
                Model.LiveViewImage = bitmapSource2;
                PropagateModelChange(Model);
            }

            if (corrected)
            {
                mat.Dispose();
            }
        }

        /// <summary>
        /// Each BGR channel is multiplied by its factor matrix and a fixed scale (1.7 for blue and
        /// red, 1.5 for green) and saturated to 8 bits. The result is added back onto the original
        /// frame. For example, blue 100 with factor 0.1 gives 17, so the output is 117. The factor
        /// matrices must be the frame's size, which SetColorCorrectionAvailable checks.
        /// </summary>
        private Mat DoColorCorrection(Mat mat)
        {
            Cv2.Split(mat, out Mat[] bgr);
            var red = new Mat();
            var green = new Mat();
            var blue = new Mat();

            Cv2.Multiply(bgr[0], _colorCorrection!.BlueFactorMat, blue, 1.7, (int)MatType.CV_8UC1);
            Cv2.Multiply(bgr[1], _colorCorrection!.GreenFactorMat, green, 1.5, (int)MatType.CV_8UC1);
            Cv2.Multiply(bgr[2], _colorCorrection!.RedFactorMat, red, 1.7, (int)MatType.CV_8UC1);

            var mergedMat = new Mat();
            Cv2.Merge(new Mat[] { blue, green, red }, mergedMat);

            MatExpr added = mat + mergedMat;

            var blurredMat = new Mat();
            // A median kernel of size 1 leaves the pixels unchanged; it turns the matrix
            // expression into a separate Mat that is returned.
            Cv2.MedianBlur(added, blurredMat, 1);
            added.Dispose();

            blue.Dispose(); green.Dispose(); red.Dispose();
            bgr.ForEach(sp => sp.Dispose());
            mergedMat.Dispose();
            mat.Dispose();
            return blurredMat;
        }

        /// <summary>
        /// Static because the _image field initializer calls it, and field initializers run before
        /// PostConstructor loads the native libraries.
        /// </summary>
        private static Mat CreateMat()
        {
            OpenCvSharpNativeLibraryLoader.EnsureLoaded();
            return new Mat();
        }

        /// <summary>
        /// Correction is available only when a table is loaded and its size exactly matches the
        /// frame. Otherwise the enabled flag is forced off. That change is not propagated here but
        /// goes out with the next live-view update.
        /// </summary>
        private void SetColorCorrectionAvailable(int width, int height)
        {
            Model.IsColorCorrectionAvailable = _colorCorrection != null
                && _colorCorrection.Width == width
                && _colorCorrection.Height == height;
            if (!Model.IsColorCorrectionAvailable)
            {
                Model.IsColorCorrectionEnabled = false;
            }
        }
    }
}
