/*
 * Backs a camera-properties widget: it keeps a CameraPropertiesWidgetModel in step with one
 * GenICam device, fetched by WidgetId.ElectronicId from the injected ControllerHolder on every
 * call. Most settings come as a pair of methods. The "InState" half writes the model and calls
 * PropagateModelChange. The "InDevice" half writes the device, but only when real-time input is on
 * and, where it takes one, the validity flag is true. SetToDevice pushes the whole model to the
 * device in one batch. GetValuesFromDevice pulls it back. The Is*Allowed/Present probes and
 * Min/Max getters fill the model's feature flags and limits, and SetToDevice and
 * GetValuesFromDevice rely on those flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Resources;
using GenICamModuleSdk.Device;
using GeneralModuleUi;
using GenICamDriverModule.Holders;

namespace GenICamDriverModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// The UI-facing executor for the widget. Model is the only state it shares between calls.
    /// Nothing here locks the model, so a write from a pool thread and a UI write can interleave.
    /// </summary>
    public class CameraPropertiesWidgetViewExecutor : AbstractWidgetViewExecutor<CameraPropertiesWidgetModel>,
                                                      ICameraPropertiesWidgetViewExecutor
    {
        /// <summary>
        /// Filled by Unity property injection after construction, so it is unusable in a
        /// constructor. Every method asks it for the controller again rather than caching one.
        /// </summary>
        [Unity.Dependency]
        public IGenICamDeviceControllerHolder ControllerHolder { get; set; }

        /// <summary>
        /// Builds the initial model. A null model would make every other member throw on its first
        /// Model access.
        /// </summary>
        public override void PostConstructor()
        {
            // Option lists and default selections are localized strings, and the converters below
            // map them back to device enums by string equality, so each entry must be the exact
            // Localization value. The last list reuses the Off/Once/Continuous texts, which is why
            // white balance is converted with ConvertStringToAutoExposureOption.
            Model = new CameraPropertiesWidgetModel(
                    new ActionButtonContextMenuItem[]
                    {
                            new(Localization.GetValuesFromDevice, GeneralModuleUiConstants.ReadValuesFromDeviceMenuItemId)
                    },
                    false,
                    new List<string>()
                    {
                            Localization.CameraProperties_AutoExposure_Off,
                            Localization.CameraProperties_AutoExposure_Once,
                            Localization.CameraProperties_AutoExposure_Continuous
                    },
                    Localization.CameraProperties_AutoExposure_Off,
                    Localization.CameraProperties_AutoExposure_Off,
                    new List<string>()
                    {
                            Localization.CameraProperties_Binning_Sum,
                            Localization.CameraProperties_Binning_Average,
                    },
                    Localization.CameraProperties_Binning_Sum,
                    Localization.CameraProperties_Binning_Sum,
                    new List<string>()
                    {
                            Localization.CameraProperties_AutoExposure_Off,
                            Localization.CameraProperties_AutoExposure_Once,
                            Localization.CameraProperties_AutoExposure_Continuous
                    });
        }

        /// <summary>
        /// Only the read-values menu item id is handled; any other id is ignored. The read runs
        /// synchronously on the caller's thread.
        /// </summary>
        public override void ExecuteMenuItem(int actionId)
        {
            if (actionId == GeneralModuleUiConstants.ReadValuesFromDeviceMenuItemId)
                GetValuesFromDevice();
        }
        /// <summary>
        /// Writes every setting whose Allowed flag is set in the model. Acquisition is paused
        /// around the writes and resumed only if it was running when the method started.
        /// </summary>
        public async Task SetToDevice()
        {
            // Resolved once and captured by every queued lambda, so all writes in this batch go to
            // the same controller.
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            // Sampled before Stop, so the restart at the end reflects the state the caller left,
            // not the state after stopping.
            var isGrabbing = controller.IsGrabbing();

            if (isGrabbing)
                controller.Stop();

            // Tasks are started as soon as they are created; the list only collects them for the
            // awaits that follow.
            var tasks = new List<Task>();

            if (Model.IsExposureTimeAllowed)
            {
                // Writes the auto-exposure mode. An unrecognised option string maps to Off through
                // the converter.
                tasks.AddRange(
                               new List<Task>
                               {
                                       Task.Run(() => controller.SetAutoExposure(ConvertStringToAutoExposureOption(Model.SelectedAutoExposureOption)))
                               });
                // The manual time is sent only when the option text is Off. With Once or
                // Continuous only the mode is written. Example: selecting the Once text with
                // ExposureTime 5000 queues one task, not two.
                if (Model.SelectedAutoExposureOption == Localization.CameraProperties_AutoExposure_Off)
                    tasks.Add(Task.Run(() => controller.SetExposureTime((double)Model.ExposureTime)));
            }

            // White balance has only a mode here. There is no manual value, so the selection alone
            // is sent.
            if (Model.IsWhiteBallanceAllowed)
            {
                tasks.AddRange(
                               new List<Task>
                               {
                                       Task.Run(() => controller.SetBalanceWhiteAuto(ConvertStringToAutoExposureOption(Model.SelectedWhiteBalanceOption)))
                               });
            }

            if (Model.IsGammaAllowed)
            {
                tasks.AddRange(
                               new List<Task>
                               {
                                       Task.Run(() => controller.SetGammaFactor(Convert.ToDouble(Model.Gamma)))
                               });
            }

            // Both axes are always written together, each from its own model flag, even if only
            // one changed.
            if (Model.IsMirroringAllowed)
            {
                tasks.AddRange(
                               new List<Task>
                               {
                                       Task.Run(() => controller.SetMirrorAroundAxis(ECameraAxis.X, Model.IsMirrorAroundX)),
                                       Task.Run(() => controller.SetMirrorAroundAxis(ECameraAxis.Y, Model.IsMirrorAroundY))
                               });
            }

            // The enable flag is written first in code order, but it runs in parallel with the
            // rate write below.
            if (Model.IsFrameRateAllowed)
            {
                tasks.AddRange(
                               new List<Task>
                               {
                                       Task.Run(() => controller.SetFrameRateEnabled(Model.IsFrameRateEnabled))
                               });
                // The rate value is sent only while the limit is enabled; disabling it leaves the
                // device's stored rate untouched.
                if (Model.IsFrameRateEnabled)
                    tasks.Add(Task.Run(() => controller.SetFrameRate((double)Model.FrameRate)));
            }

            // Mirrors the exposure pair: the mode is always sent, the manual gain only for the Off
            // text.
            if (Model.IsGainAllowed)
            {
                tasks.AddRange(
                               new List<Task>
                               {
                                       Task.Run(() => controller.SetAutoGain(ConvertStringToAutoExposureOption(Model.SelectedAutoGainOption)))
                               });
                // Example: the Continuous text queues just SetAutoGain, and Model.Gain is not sent
                // at all.
                if (Model.SelectedAutoGainOption == Localization.CameraProperties_AutoExposure_Off)
                    tasks.Add(Task.Run(() => controller.SetGainFactor((double)Model.Gain)));
            }

            // Mode and factor for each direction are separate writes. A mode text other than the
            // Average string becomes SumTwo.
            if (Model.IsBinningAllowed)
            {
                tasks.AddRange(
                               new List<Task>
                               {
                                       Task.Run(() => controller.SetBinningMode(ECameraDiagonals.Horizontal,
                                                                                ConvertStringToBinningOption(Model.SelectedHorizontalBinningOption))),
                                       Task.Run(() => controller.SetBinning(ECameraDiagonals.Horizontal, Model.HorizontalBinning)),
                                       Task.Run(() => controller.SetBinningMode(ECameraDiagonals.Vertical,
                                                                                ConvertStringToBinningOption(Model.SelectedVerticalBinningOption))),
                                       Task.Run(() => controller.SetBinning(ECameraDiagonals.Vertical, Model.VerticalBinning))
                               });
            }

            // Horizontal and vertical subsampling factors are sent as taken from the model, with
            // no range check here.
            if (Model.IsSubSamplingAllowed)
            {
                tasks.AddRange(
                               new List<Task>
                               {
                                       Task.Run(() => controller.SetSubSampling(ECameraDiagonals.Horizontal, Model.HorizontalSubSampling)),
                                       Task.Run(() => controller.SetSubSampling(ECameraDiagonals.Vertical, Model.VerticalSubSampling))
                               });
            }

            // Binning and subsampling change the region limits, so those writes finish before the
            // region is queued.
            await Task.WhenAll(tasks);
            // The list is emptied so the second await covers only the region write.
            tasks.Clear();

            // Width, height and both offsets go in one call, so the device gets a consistent
            // region computed against the limits left by binning and subsampling.
            tasks.AddRange(
                    new List<Task>
                    {
                            Task.Run(() => controller.SetPixelSizeAndOffset(Model.Width, Model.Height, Model.OffsetX, Model.OffsetY))
                    });

            // The writes queued before the region run at the same time on the thread pool, so they
            // reach the device in no fixed order. Binning mode and factor, for example, can land either way
            // round. If any write throws, the await rethrows it and the restart below is skipped.
            await Task.WhenAll(tasks);

            // Runs only after both awaits complete, so acquisition restarts with the full new
            // configuration.
            if (isGrabbing)
                controller.ContinuousShot();
        }

        /// <summary>
        /// Reads the current device values into the model synchronously on the caller's thread,
        /// then notifies once.
        /// </summary>
        public void GetValuesFromDevice()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            // Nullable device reads fall back to neutral values. For example, a null exposure time
            // becomes 0, and a null auto-exposure mode becomes the Off text.
            Model.ExposureTime = (float)(controller.GetExposureTime() ?? 0);
            Model.SelectedAutoExposureOption = ConvertAutoExposureOptionToString(controller.GetAutoExposure() ?? ECameraSettingOption.Off);
            Model.Gain = (float)(controller.GetGainFactor() ?? 0);
            Model.SelectedAutoGainOption = ConvertAutoExposureOptionToString(controller.GetAutoGain() ?? ECameraSettingOption.Off);
            Model.FrameRate = (float)(controller.GetFrameRate() ?? 0);
            Model.IsFrameRateEnabled = controller.GetFrameRateEnabled() ?? false;
            Model.Gamma = (float)(controller.GetGammaFactor() ?? 0);
            // This is the only feature flag refreshed here. The others keep whatever the probe
            // methods last wrote.
            Model.IsWhiteBallanceAllowed = controller.IsWhiteBalanceSupported();
            if (Model.IsWhiteBallanceAllowed)
                Model.SelectedWhiteBalanceOption = ConvertAutoExposureOptionToString(controller.GetBalanceWhiteAuto());
            // Binning is read only if IsBinningAllowed() has already set the model flag. On a
            // fresh model the flag stays at its default and these reads are skipped.
            if (Model.IsBinningAllowed)
            {
                Model.SelectedHorizontalBinningOption = ConvertBinningOptionToString(controller.GetBinningMode(ECameraDiagonals.Horizontal));
                Model.HorizontalBinning               = controller.GetBinning(ECameraDiagonals.Horizontal);
                Model.SelectedVerticalBinningOption   = ConvertBinningOptionToString(controller.GetBinningMode(ECameraDiagonals.Vertical));
                Model.VerticalBinning                 = controller.GetBinning(ECameraDiagonals.Vertical);
            }

            // Same rule as binning: IsSubSamplingAllowed() must have run first. Null factors fall
            // back to 0.
            if (Model.IsSubSamplingAllowed)
            {
                Model.HorizontalSubSampling = controller.GetSubSampling(ECameraDiagonals.Horizontal) ?? 0;
                Model.VerticalSubSampling   = controller.GetSubSampling(ECameraDiagonals.Vertical) ?? 0;
            }

            // A null mirror state is shown as not mirrored.
            Model.IsMirrorAroundX = controller.GetMirrorAroundAxis(ECameraAxis.X) ?? false;
            Model.IsMirrorAroundY = controller.GetMirrorAroundAxis(ECameraAxis.Y) ?? false;

            // Region values are read as plain ints with no fallback. The offsets are read after
            // the sizes.
            Model.Width   = controller.GetWidth();
            Model.OffsetX = controller.GetOffsetX();
            Model.Height  = controller.GetHeight();
            Model.OffsetY = controller.GetOffsetY();

            // One notification covers all fields set above, so observers never see a half-updated
            // model from this method.
            PropagateModelChange(Model);
        }


        /// <summary>
        /// Maps a device mode to its display text. Off and any value other than Once or Continuous
        /// both show as the Off text.
        /// </summary>
        private static string ConvertAutoExposureOptionToString(ECameraSettingOption cameraSettingOption)
        {
            switch (cameraSettingOption)
            {
                case ECameraSettingOption.Once:
                    return Localization.CameraProperties_AutoExposure_Once;

                case ECameraSettingOption.Continuous:
                    return Localization.CameraProperties_AutoExposure_Continuous;

                default:
                    return Localization.CameraProperties_AutoExposure_Off;
            }
        }

        /// <summary>
        /// Inverse of the mapping above by exact string match. Null, empty or unknown text yields
        /// Off. Example: the Continuous text gives Continuous, and "continuous" in another case
        /// gives Off.
        /// </summary>
        private static ECameraSettingOption ConvertStringToAutoExposureOption(string autoExposure)
        {
            if (autoExposure == Localization.CameraProperties_AutoExposure_Once)
                return ECameraSettingOption.Once;

            if (autoExposure == Localization.CameraProperties_AutoExposure_Continuous)
                return ECameraSettingOption.Continuous;
            return ECameraSettingOption.Off;
        }

        /// <summary>
        /// Only the Average text selects AverageTwo; every other string, including null, selects
        /// SumTwo.
        /// </summary>
        private static ECameraBinningMode ConvertStringToBinningOption(string binningMode)
        {
            if (binningMode == Localization.CameraProperties_Binning_Average)
                return ECameraBinningMode.AverageTwo;
            return ECameraBinningMode.SumTwo;
        }

        /// <summary>
        /// Inverse of the binning mapping: any mode other than AverageTwo is shown as the Sum text.
        /// </summary>
        private static string ConvertBinningOptionToString(ECameraBinningMode binningMode)
        {
            return binningMode == ECameraBinningMode.AverageTwo ? Localization.CameraProperties_Binning_Average : Localization.CameraProperties_Binning_Sum;
        }

        /// <summary>
        /// State setters like this one touch only the model and never the device. Each one fires
        /// its own change notification.
        /// </summary>
        public void ChangeExposureTimeInState(float exposureTimeValue)
        {
            Model.ExposureTime = exposureTimeValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Device setters take the real-time flag and validity from the caller rather than reading
        /// Model.IsRealTimeInputEnabled. With either flag false nothing is sent.
        /// </summary>
        public async Task ChangeExposureTimeInDeviceAsync(float exposureTimeValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // StartNew uses TaskScheduler.Current, and AttachedToParent only links this task to an
            // enclosing task that permits child attachment. In both cases the await waits for the
            // write.
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetExposureTime((double)exposureTimeValue);
                                        }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// A null minimum is stored and returned as 0. The model is written after the await, on the
        /// captured synchronization context if there is one.
        /// </summary>
        public async Task<double> GetExposureTimeMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => controller.GetExposureTimeMin());
            Model.ExposureTimeMin = value ?? 0;
            PropagateModelChange(Model);
            return value ?? 0;
        }

        public async Task<double> GetExposureTimeMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => controller.GetExposureTimeMax());
            Model.ExposureTimeMax = value ?? 0;
            PropagateModelChange(Model);
            return value ?? 0;
        }

        /// <summary>
        /// Stores the flag in the model only. The device methods still depend on the value the
        /// caller passes them.
        /// </summary>
        public void SetRealTimeInput(bool value)
        {
            Model.IsRealTimeInputEnabled = value;
            PropagateModelChange(Model);
        }

        public void SetSelectedAutoExposureOptionInState(string value)
        {
            Model.SelectedAutoExposureOption = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Sends just the mode, unlike SetToDevice, which also sends the exposure time for Off.
        /// </summary>
        public async Task SetSelectedAutoExposureOptionInDevice(string value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetAutoExposure(ConvertStringToAutoExposureOption(value));
                                        }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Requires a non-null minimum: the null-forgiving operator only silences the compiler, and
        /// Nullable.Value throws InvalidOperationException on null, which then surfaces from the
        /// await.
        /// </summary>
        public async Task<float> GetFrameRateMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => (float)controller.GetFrameRateMin()!.Value);
            Model.FrameRateMin = value;
            PropagateModelChange(Model);
            return value;
        }

        public async Task<float> GetFrameRateMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // Same non-null requirement as the minimum; the double is narrowed to float for the
            // model.
            var value      = await Task.Run(() => (float)controller.GetFrameRateMax()!.Value);
            Model.FrameRateMax = value;
            PropagateModelChange(Model);
            return value;
        }

        /// <summary>
        /// Writes the rate even when the frame-rate limit is disabled on the device.
        /// </summary>
        public async Task ChangeFrameRateInDeviceAsync(float frameRateValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetFrameRate((double)frameRateValue);
                                        }, TaskCreationOptions.AttachedToParent);
        }

        public void ChangeFrameRateInState(float frameRateValue)
        {
            Model.FrameRate = frameRateValue;
            PropagateModelChange(Model);
        }

        public void SetFrameRateEnabledInState(bool value)
        {
            Model.IsFrameRateEnabled = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Uses Task.Run, and acquisition is not paused for this write.
        /// </summary>
        public async Task SetFrameRateEnabledInDeviceAsync(bool value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Run(() => controller.SetFrameRateEnabled(value));
        }

        public void SetSelectedAutoGainOptionInState(string value)
        {
            Model.SelectedAutoGainOption = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Uses the auto-exposure converter, since gain shares the Off/Once/Continuous texts.
        /// </summary>
        public async Task SetSelectedAutoGainOptionInDevice(string value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetAutoGain(ConvertStringToAutoExposureOption(value));
                                        }, TaskCreationOptions.AttachedToParent);
        }

        public void ChangeGainInState(float gainValue)
        {
            Model.Gain = gainValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Acquisition keeps running during gain writes; only binning, subsampling and region
        /// writes pause it.
        /// </summary>
        public async Task ChangeGainInDeviceAsync(float gainValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetGainFactor((double)gainValue);
                                        }, TaskCreationOptions.AttachedToParent);
        }

        public async Task<float> GetGainMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // Same rule as the frame-rate limits: a null minimum throws instead of falling back.
            var value      = await Task.Run(() => (float)controller.GetGainMin()!.Value);
            Model.GainMin = value;
            PropagateModelChange(Model);
            return value;
        }

        public async Task<float> GetGainMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => (float)controller.GetGainMax()!.Value);
            Model.GainMax = value;
            PropagateModelChange(Model);
            return value;
        }

        public void ChangeGammaInState(float gammaValue)
        {
            Model.Gamma = gammaValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Gamma goes straight through as a double, with no mode and no acquisition pause.
        /// </summary>
        public async Task ChangeGammaInDeviceAsync(float gammaValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetGammaFactor((double)gammaValue);
                                        }, TaskCreationOptions.AttachedToParent);
        }

        public async Task<float> GetGammaMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // A null gamma minimum throws here, while IsGammaPresent treats the same null as "not
            // supported".
            var value      = await Task.Run(() => (float)controller.GetGammaMin()!.Value);
            Model.GammaMin = value;
            PropagateModelChange(Model);
            return value;
        }

        public async Task<float> GetGammaMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => (float)controller.GetGammaMax()!.Value);
            Model.GammaMax = value;
            PropagateModelChange(Model);
            return value;
        }

        /// <summary>
        /// Binning factors are ints, so the model holds the exact value sent later.
        /// </summary>
        public void ChangeHorizontalBinningInState(int horizontalBinningValue)
        {
            Model.HorizontalBinning = horizontalBinningValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Acquisition is stopped before the binning write and restarted after it only if it was
        /// running. If the write throws, the await rethrows and acquisition stays stopped.
        /// </summary>
        public async Task ChangeHorizontalBinningInDeviceAsync(int horizontalBinningValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller  = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing  = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetBinning(ECameraDiagonals.Horizontal, horizontalBinningValue);
                                        }, TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        public async Task<int> GetHorizontalBinningMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // Binning limits are read per direction, and the controller's value is stored without
            // a null fallback.
            var value      = await Task.Run(() => controller.GetBinningMin(ECameraDiagonals.Horizontal));
            Model.HorizontalBinningMin = value;
            PropagateModelChange(Model);
            return value;
        }

        public async Task<int> GetHorizontalBinningMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => controller.GetBinningMax(ECameraDiagonals.Horizontal));
            Model.HorizontalBinningMax = value;
            PropagateModelChange(Model);
            return value;
        }

        /// <summary>
        /// Mode texts are stored as given; they are converted only when sent to the device.
        /// </summary>
        public void SetSelectedHorizontalBinningOptionInState(string selectedHorizontalBinningOption)
        {
            Model.SelectedHorizontalBinningOption = selectedHorizontalBinningOption;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Unlike SetToDevice, only the mode is written here. The factor is untouched.
        /// </summary>
        public async Task SetSelectedHorizontalBinningOptionInDevice(string selectedHorizontalBinningOption, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
                return;

            var controller  = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing  = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetBinningMode(ECameraDiagonals.Horizontal, ConvertStringToBinningOption(selectedHorizontalBinningOption));
                                        }, TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        /// <summary>
        /// Sets the flag that SetToDevice and GetValuesFromDevice both check before touching
        /// binning.
        /// </summary>
        public async Task<bool> IsBinningAllowed()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => controller.GetBinningAllowed());
            Model.IsBinningAllowed = value;
            PropagateModelChange(Model);
            return value;
        }

        /// <summary>
        /// Vertical counterpart of the horizontal limit reads, feeding the vertical range in the
        /// model.
        /// </summary>
        public async Task<int> GetVerticalBinningMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => controller.GetBinningMin(ECameraDiagonals.Vertical));
            Model.VerticalBinningMin = value;
            PropagateModelChange(Model);
            return value;
        }

        public async Task<int> GetVerticalBinningMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => controller.GetBinningMax(ECameraDiagonals.Vertical));
            Model.VerticalBinningMax = value;
            PropagateModelChange(Model);
            return value;
        }

        public void ChangeVerticalBinningInState(int verticalBinningValue)
        {
            Model.VerticalBinning = verticalBinningValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Same stop, write, restart sequence as the horizontal case.
        /// </summary>
        public async Task ChangeVerticalBinningInDeviceAsync(int verticalBinningValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller      = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing  = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetBinning(ECameraDiagonals.Vertical, verticalBinningValue);
                                        }, TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        public void SetSelectedVerticalBinningOptionInState(string selectedVerticalBinningOption)
        {
            Model.SelectedVerticalBinningOption = selectedVerticalBinningOption;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Any text other than Average is sent as SumTwo.
        /// </summary>
        public async Task SetSelectedVerticalBinningOptionInDevice(string selectedVerticalBinningOption, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
                return;

            var controller  = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing  = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetBinningMode(ECameraDiagonals.Vertical, ConvertStringToBinningOption(selectedVerticalBinningOption));
                                        }, TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        public void ChangeVerticalSubSamplingInState(int value)
        {
            Model.VerticalSubSampling = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Subsampling, like binning, pauses acquisition during the write and restarts it only if
        /// it had been running.
        /// </summary>
        public async Task ChangeVerticalSubSamplingInDeviceAsync(int value, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller      = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing      = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetSubSampling(ECameraDiagonals.Vertical, value);
                                        }, TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        public void ChangeHorizontalSubSamplingInState(int value)
        {
            Model.HorizontalSubSampling = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Horizontal counterpart; a failed write leaves acquisition stopped.
        /// </summary>
        public async Task ChangeHorizontalSubSamplingInDeviceAsync(int value, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller      = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing      = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetSubSampling(ECameraDiagonals.Horizontal, value);
                                        }, TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        /// <summary>
        /// Sets the flag that gates the subsampling reads and writes in SetToDevice and
        /// GetValuesFromDevice.
        /// </summary>
        public async Task<bool> IsSubSamplingAllowed()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => controller.GetSubSamplingAllowed());
            Model.IsSubSamplingAllowed = value;
            PropagateModelChange(Model);
            return value;
        }

        /// <summary>
        /// The controller's result is cast to int before it is stored. Example: a value of 4 stays
        /// 4, while a fractional value would be truncated toward zero.
        /// </summary>
        public async Task<int> GetHorizontalSubSamplingMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => (int)controller.GetSubSamplingMin(ECameraDiagonals.Horizontal));
            Model.HorizontalSubSamplingMin = value;
            PropagateModelChange(Model);
            return value;
        }

        public async Task<int> GetHorizontalSubSamplingMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => (int)controller.GetSubSamplingMax(ECameraDiagonals.Horizontal));
            Model.HorizontalSubSamplingMax = value;
            PropagateModelChange(Model);
            return value;
        }

        public async Task<int> GetVerticalSubSamplingMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => (int)controller.GetSubSamplingMin(ECameraDiagonals.Vertical));
            Model.VerticalSubSamplingMin = value;
            PropagateModelChange(Model);
            return value;
        }

        public async Task<int> GetVerticalSubSamplingMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var value      = await Task.Run(() => (int)controller.GetSubSamplingMax(ECameraDiagonals.Vertical));
            Model.VerticalSubSamplingMax = value;
            PropagateModelChange(Model);
            return value;
        }

        /// <summary>
        /// Mirroring is written through Task.Run with no pause in acquisition.
        /// </summary>
        public async Task SetIsMirrorAroundXInDeviceAsync(bool value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
                return;
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Run(() => controller.SetMirrorAroundAxis(ECameraAxis.X, value));
        }

        /// <summary>
        /// Model-only update for the X mirror flag; the device is untouched.
        /// </summary>
        public void SetIsMirrorAoundXInState(bool value)
        {
            Model.IsMirrorAroundX = value;
            PropagateModelChange(Model);
        }

        public async Task SetIsMirrorAroundYInDeviceAsync(bool value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
                return;
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Run(() => controller.SetMirrorAroundAxis(ECameraAxis.Y, value));
        }

        public void SetIsMirrorAoundYInState(bool value)
        {
            Model.IsMirrorAroundY = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Stored in Model.WidthMin; the maximum below goes to a differently named field.
        /// </summary>
        public async Task<int> GetWidthAoIMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var result     = await Task.Run(() => controller.GetWidthMin());
            Model.WidthMin = result;
            PropagateModelChange(Model);

            return result;
        }

        /// <summary>
        /// The maximum is kept in Model.MaxWidthOfAoI, which is not the WidthMax pattern used for
        /// other limits.
        /// </summary>
        public async Task<int> GetWidthMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var result     = await Task.Run(() => controller.GetWidthMax());
            Model.MaxWidthOfAoI = result;
            PropagateModelChange(Model);

            return result;
        }

        public void ChangeWidthInState(int widthValue)
        {
            Model.Width = widthValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Only the width comes from the argument. Height and both offsets are read from Model
        /// inside the lambda, so they are the values present when the task runs, not when the
        /// method was called.
        /// </summary>
        public async Task ChangeWidthInDeviceAsync(int widthValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew((() =>
                                         {
                                             controller.SetPixelSizeAndOffset(widthValue, Model.Height, Model.OffsetX, Model.OffsetY);
                                         }), TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        public void ChangeOffsetXInState(int offsetXValue)
        {
            Model.OffsetX = offsetXValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Changing one offset resends the whole region, with the other three values taken from the
        /// model.
        /// </summary>
        public async Task ChangeOffsetXInDeviceAsync(int offsetXValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew((() =>
                                         {
                                             controller.SetPixelSizeAndOffset(Model.Width, Model.Height, offsetXValue, Model.OffsetY);
                                         }), TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        public async Task<int> GetOffsetXMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // The minimum X offset is stored without a null fallback.
            var value      = await Task.Run(() => controller.GetOffsetXMin());
            Model.OffsetXMin = value;
            PropagateModelChange(Model);
            return value;
        }

        public async Task<int> GetHeightMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var result     = await Task.Run(() => controller.GetHeightMin());
            Model.HeightMin = result;
            PropagateModelChange(Model);
            return result;
        }

        /// <summary>
        /// The maximum goes to Model.MaxHeightOfAoI, matching the width field naming.
        /// </summary>
        public async Task<int> GetHeightMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var result     = await Task.Run(() => controller.GetHeightMax());
            Model.MaxHeightOfAoI = result;
            PropagateModelChange(Model);

            return result;
        }

        public void ChangeHeightInState(int heightValue)
        {
            Model.Height = heightValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Sends the whole region with the new height. Acquisition pauses around the write, as for
        /// the other region edits.
        /// </summary>
        public async Task ChangeHeightInDeviceAsync(int heightValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew((() =>
                                         {
                                             controller.SetPixelSizeAndOffset(Model.Width, heightValue, Model.OffsetX, Model.OffsetY);
                                         }), TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        public void ChangeOffsetYInState(int offsetYValue)
        {
            Model.OffsetY = offsetYValue;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Same whole-region write as the other region edits, with the new Y offset.
        /// </summary>
        public async Task ChangeOffsetYInDeviceAsync(int offsetYValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var isGrabbing = controller.IsGrabbing();
            if (isGrabbing)
                controller.Stop();
            await Task.Factory.StartNew((() =>
                                         {
                                             controller.SetPixelSizeAndOffset(Model.Width, Model.Height, Model.OffsetX, offsetYValue);
                                         }), TaskCreationOptions.AttachedToParent);
            if (isGrabbing)
                controller.ContinuousShot();
        }

        public async Task<int> GetOffsetYMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // The minimum Y offset is stored as returned.
            var value      = await Task.Run(() => controller.GetOffsetYMin());
            Model.OffsetYMin = value;
            PropagateModelChange(Model);
            return value;
        }

        /// <summary>
        /// Probes for support by whether the minimum is non-null, synchronously on the caller's
        /// thread. SetToDevice uses the flag stored here to decide whether to send gamma.
        /// </summary>
        public bool IsGammaPresent()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.IsGammaAllowed = controller.GetGammaMin() is not null;
            PropagateModelChange(Model);
            return Model.IsGammaAllowed;
        }

        /// <summary>
        /// Same null-minimum probe, for gain; the flag gates the gain writes in SetToDevice.
        /// </summary>
        public bool IsGainPresent()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.IsGainAllowed = controller.GetGainMin() is not null;
            PropagateModelChange(Model);
            return Model.IsGainAllowed;
        }

        /// <summary>
        /// A null exposure minimum marks exposure as unsupported, and SetToDevice then skips both
        /// its mode and its time.
        /// </summary>
        public bool IsExposureTimeAllowed()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.IsExposureTimeAllowed = controller.GetExposureTimeMin() is not null;
            PropagateModelChange(Model);
            return Model.IsExposureTimeAllowed;
        }

        /// <summary>
        /// Same probe for frame rate. The flag also gates the frame-rate writes in SetToDevice.
        /// </summary>
        public bool IsFrameRateAllowed()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.IsFrameRateAllowed = controller.GetFrameRateMin() is not null;
            PropagateModelChange(Model);
            return Model.IsFrameRateAllowed;
        }

        public void SetSelectedWhiteBalanceOptionInState(string selectedWhiteBalanceOption)
        {
            Model.SelectedWhiteBalanceOption = selectedWhiteBalanceOption;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Sends only the white-balance mode, converted with the auto-exposure mapping. Acquisition
        /// is not paused.
        /// </summary>
        public async Task SetSelectedWhiteBalanceOptionInDevice(string selectedWhiteBalanceOption, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
                return;

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() =>
                                        {
                                            controller.SetBalanceWhiteAuto(ConvertStringToAutoExposureOption(selectedWhiteBalanceOption));
                                        }, TaskCreationOptions.AttachedToParent);
        }
    }
}
