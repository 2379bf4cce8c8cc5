/*
 * Keeps a lens control widget model in step with a GenICam camera's lens features. It reads values
 * and value ranges from the device controller into the model and writes edited values back. Every
 * operation looks up the controller through ControllerHolder by the widget's ElectronicId, calls
 * it, updates Model, and usually calls PropagateModelChange so the view sees the change.
 * Capability probes set the Is...Allowed flags. Those flags, together with the enabled and lens
 * mode flags, decide which fields GetValuesFromDevice reads and SetToDevice writes. Single-field
 * edits come in pairs: an InState method stores the value in the model, and an InDeviceAsync
 * method writes it to the camera only when real-time input is on and the value is valid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GenICamDriverModule.Holders;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Resources;
using GenICamModuleSdk.Device;
using GeneralModuleUi;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using Unity;
using System;

namespace GenICamDriverModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// View executor for lens control
    /// </summary>
    public class LensControlWidgetViewExecutor :
        AbstractWidgetViewExecutor<LensControlWidgetModel>, ILensControlWidgetViewExecutor
    {
        /// <summary>
        /// Gets or sets the device controller
        /// </summary>
        [Dependency] 
        public IGenICamDeviceControllerHolder ControllerHolder { get; set; }

        /// <summary>
        /// Creates the widget model with its menu items and selectable options
        /// </summary>
        public override void PostConstructor()
        {
            // The three lists hold the localized labels offered for config data, lens mode and
            // autofocus AOI size. Each of the three single labels after them is taken from one of
            // those lists, in reverse list order: AOI size M, current mode, EEPROM. The private
            // converters at the end of the class compare text against these same labels, so a
            // label used here must stay one of the strings they test.
            Model = new LensControlWidgetModel(
                new[] { new ActionButtonContextMenuItem(Localization.GetValuesFromDevice, GeneralModuleUiConstants.ReadValuesFromDeviceMenuItemId) },
                false,
                [Localization.LensControl_GartaVik_ConfigData_EEPROM, Localization.LensControl_GartaVik_ConfigData_Manual],
                [Localization.LensControl_GartaVik_LensMode_CurrentMode, Localization.LensControl_GartaVik_LensMode_PowerMode],
                [Localization.LensControl_GartaVik_AutofocusAOISize_S, Localization.LensControl_GartaVik_AutofocusAOISize_M, Localization.LensControl_GartaVik_AutofocusAOISize_L, Localization.LensControl_GartaVik_AutofocusAOISize_XL],
                Localization.LensControl_GartaVik_AutofocusAOISize_M,
                Localization.LensControl_GartaVik_LensMode_CurrentMode,
                Localization.LensControl_GartaVik_ConfigData_EEPROM
            );
        }

        /// <summary>
        /// Executes a menu item option
        /// </summary>
        /// <param name="actionId">The action ID</param>
        public override void ExecuteMenuItem(int actionId)
        {
            // Only the read-values menu entry is handled; any other action id is ignored.
            if (actionId == GeneralModuleUiConstants.ReadValuesFromDeviceMenuItemId)
            {
                // Reads on the calling thread and publishes the model once it is filled.
                GetValuesFromDevice();
            }
        }

        /// <summary>
        /// Writes the model values to the device
        /// </summary>
        public async Task SetToDevice()
        {
            // The controller is fetched by ElectronicId on each call rather than kept in a field,
            // so every method acts on whatever controller the holder returns at that moment.
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // The acquisition state is captured before any write so it can be restored at the end.
            // A camera that was streaming is stopped for the writes and restarted with
            // ContinuousShot; an idle camera stays idle.
            var wasGrabbing = controller.IsGrabbing();
            if (wasGrabbing)
            {
                controller.Stop();
            }

            // Every write below is started at once on the thread pool and only joined by WhenAll,
            // so their order on the device is not fixed. A write that must follow another one
            // cannot simply be added to this list.
            var tasks = new List<Task>();

            // Focal power and lens connection are written only when the capability probe set
            // IsFocalPowerAllowed. The float model value is widened to double for the controller.
            if (Model.IsFocalPowerAllowed)
            {
                tasks.AddRange([
                    Task.Run(() => controller.SetLensConnection(Model.LensConnection)),
                    Task.Run(() => controller.SetFocalPower(Convert.ToDouble(Model.FocalPower)))
                ]);
            }
            // Autofocus values go out only when IsAutoFocusAllowed is set. The stepper value and
            // both of its limits are sent as doubles.
            if (Model.IsAutoFocusAllowed)
            {
                tasks.AddRange([
                    Task.Run(() => controller.SetFocusInitialize(Model.FocusInitialize)),
                    Task.Run(() => controller.SetFocusStepper(Convert.ToDouble(Model.FocusStepper))),
                    Task.Run(() => controller.SetFocusStepperLowerLimit(Convert.ToDouble(Model.FocusStepperLowerLimit))),
                    Task.Run(() => controller.SetFocusStepperUpperLimit(Convert.ToDouble(Model.FocusStepperUpperLimit)))
                ]);
            }
            // The lens mode field can hold an enum name read back from the device through
            // ToString, or a localized label chosen in the view. Enum.TryParse handles the first
            // form and ConvertStringToLensModeOption the second, which turns any text other than
            // the current mode label into PowerMode.
            if (Model.IsOeLensControlAllowed)
            {
                tasks.AddRange([
                    Task.Run(() => controller.SetOeLensControlEnabled(Model.IsOeLensControlEnabled)),
                    Task.Run(() => controller.SetLensModeOption(Enum.TryParse(Model.SelectedLensModeOption, out ELensModeOptions lensMode) ? lensMode : ConvertStringToLensModeOption(Model.SelectedLensModeOption)))
                ]);
                // In current mode the lens current is written and the resulting power is read back
                // into the model. Both tasks run concurrently, so the power reading is not ordered
                // after the current write.
                if (Model.IsCurrentLensModeSelected)
                {
                    tasks.AddRange([
                        Task.Run(() => controller.SetLensCurrent(Model.LensCurrent)),
                        Task.Run(() => Model.ResultingPower = controller.GetResultingPower())
                    ]);
                }
                // Power mode mirrors current mode: lens power is written and the resulting current
                // is read into the model. If both flags are set, both pairs are queued.
                if (Model.IsPowerLensModeSelected)
                {
                    tasks.AddRange([
                        Task.Run(() => controller.SetLensPower(Model.LensPower)),
                        Task.Run(() => Model.ResultingCurrent = controller.GetResultingCurrent())
                    ]);
                }
            }
            // The OE autofocus enable flag is sent whenever OE autofocus is allowed; its
            // parameters are sent only while the model has it enabled.
            if (Model.IsOeAutoFocusAllowed)
            {
                tasks.AddRange([
                    Task.Run(() => controller.SetOeAutofocusEnabled(Model.IsOeAutofocusEnabled))
                ]);
                // The AOI size text goes through ConvertStringToAOISizeOption, so text matching
                // none of the XL, L or M labels is sent as S.
                if (Model.IsOeAutofocusEnabled)
                {
                    tasks.AddRange([
                        Task.Run(() => controller.SetAoiOffsetX(Model.AOIOffsetX)),
                        Task.Run(() => controller.SetAoiOffsetY(Model.AOIOffsetY)),
                        Task.Run(() => controller.SetAutofocusFrameCount(Model.AutofocusFrameCount)),
                        Task.Run(() => controller.SetAoiSizeOption(ConvertStringToAOISizeOption(Model.SelectedAOISizeOption)))
                    ]);
                    // Start and stop bounds are sent in the unit of the selected lens mode,
                    // current or power.
                    if (Model.IsCurrentLensModeSelected)
                    {
                        tasks.AddRange([
                            Task.Run(() => controller.SetStartCurrent(Model.StartCurrent)),
                            Task.Run(() => controller.SetStopCurrent(Model.StopCurrent))
                        ]);
                    }
                    if (Model.IsPowerLensModeSelected)
                    {
                        tasks.AddRange([
                            Task.Run(() => controller.SetStartPower(Model.StartPower)),
                            Task.Run(() => controller.SetStopPower(Model.StopPower))
                        ]);
                    }
                }
            }
            // Waits for every queued write. With no allowed feature the list is empty and WhenAll
            // completes at once.
            await Task.WhenAll(tasks);

            // Streaming resumes only if it was running when this method started.
            if (wasGrabbing)
            {
                controller.ContinuousShot();
            }
        }

        /// <summary>
        /// Copies every lens value the model's flags permit from the device into the model, then
        /// publishes. The Allowed flags come from the Is...Present probes, so those must run first;
        /// until then the flags keep the model's initial values. The nesting reads deeper only as
        /// features are enabled: OE lens control values need IsOeLensControlEnabled, and OE
        /// autofocus values additionally need IsOeAutoFocusAllowed and IsOeAutofocusEnabled.
        /// </summary>
        public void GetValuesFromDevice()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            if (Model.IsFocalPowerAllowed)
            {
                // Missing readings fall back to 0 for focal power, "NotConnect" for the connection
                // and "Error" for the status, so these three model fields are never set to null
                // here.
                Model.FocalPower = (float)(controller.GetFocalPower() ?? 0);
                Model.LensConnection = controller.GetLensConnection() ?? "NotConnect";
                Model.LensStatus = controller.GetLensStatus() ?? "Error";
                // Lens control counts as enabled only for the exact connection text "Connect"; the
                // fallback "NotConnect" therefore disables it.
                Model.IsLensControlEnabled = Model.LensConnection == "Connect";
            }
            if (Model.IsAutoFocusAllowed)
            {
                // IsFocusAutoEnabled is filled from feature presence here and can be overwritten
                // further down, when IsCurrentLensModeSelected stores the OE autofocus enable
                // state in the same field.
                Model.IsFocusAutoEnabled = controller.IsAutoFocusPresent();
                Model.FocusStepper = (float)controller.GetFocusStepper()!;
                Model.FocusStepperLowerLimit = (float)controller.GetFocusStepperLowerLimit()!;
                Model.FocusStepperUpperLimit = (float)controller.GetFocusStepperUpperLimit()!;
                Model.FocusInitialize = controller.GetFocusInitialize();
            }
            if (Model.IsOeLensControlAllowed)
            {
                Model.IsOeLensControlEnabled = controller.GetOeLensControlEnabled();
                if (Model.IsOeLensControlEnabled)
                {
                    // Device enums are stored through ToString, so these fields hold enum member
                    // names rather than the localized labels listed in PostConstructor.
                    Model.SelectedConfigDataOption = controller.GetSelectedConfigData().ToString();
                    Model.LensSerialNumber = controller.GetLensSerialNumber();
                    Model.LensTemperature = controller.GetLensTemperature();
                    Model.SelectedLensModeOption = controller.GetSelectedLensMode().ToString();
                    Model.MaxPositiveCurrent = controller.GetMaxPositiveCurrent();
                    Model.MaxNegativeCurrent = controller.GetMaxNegativeCurrent();
                    // This call reads the lens mode from the device again, fills the current-mode
                    // fields when that mode is active, and publishes the model on its own before
                    // this method ends. Any mode text other than "PowerMode" counts as current
                    // mode here.
                    var currentMode = IsCurrentLensModeSelected();
                    // Only the quantity that drives the lens in the active mode is read: lens
                    // power in power mode, lens current in current mode.
                    if (!currentMode)
                    {
                        Model.LensPower = controller.GetLensPower();
                    }
                    else
                    {
                        Model.LensCurrent = controller.GetLensCurrent();
                    }
                    // The resulting value is the counterpart of the driving one: current mode
                    // reports resulting power, power mode reports resulting current.
                    if (!currentMode)
                    {
                        Model.ResultingCurrent = controller.GetResultingCurrent();
                    }
                    else
                    {
                        Model.ResultingPower = controller.GetResultingPower();
                    }
                    if (Model.IsOeAutoFocusAllowed)
                    {
                        Model.IsOeAutofocusEnabled = controller.GetOeAutofocusEnabled();
                        if (Model.IsOeAutofocusEnabled)
                        {
                            // The AOI size is stored as the enum member name.
                            // ConvertStringToAOISizeOption compares with the localized labels, and
                            // any text matching none of them maps to S.
                            Model.SelectedAOISizeOption = controller.GetAutofocusAOISize().ToString();
                            Model.AOIOffsetX = controller.GetAOIOffsetX();
                            Model.AOIOffsetY = controller.GetAOIOffsetY();
                            // Start and stop bounds are read in the unit of the active mode,
                            // matching what SetToDevice writes for that mode.
                            if (!currentMode)
                            {
                                Model.StartPower = controller.GetStartPower();
                            }
                            else
                            {
                                Model.StartCurrent = controller.GetStartCurrent();
                            }
                            if (!currentMode)
                            {
                                Model.StopPower = controller.GetStopPower();
                            }
                            else
                            {
                                Model.StopCurrent = controller.GetStopCurrent();
                            }
                            Model.AutofocusFrameCount = controller.GetAutofocusFrameCount();
                            Model.OeAutofocusStatus = controller.GetOeAutofocusStatus();
                        }
                    }
                }
            }

            // One publish covers every field set above; nested calls such as
            // IsCurrentLensModeSelected may already have published part of them.
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Starts camera autofocus in two steps. The ROI selector write runs and is awaited before
        /// focus auto is switched to Auto, so the second call is issued only after the selector has
        /// been set.
        /// </summary>
        public async Task ExecuteAutoFocus()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetAutoFocusROISelector(EAutoFocusROISelector.AFROI8);
            }, TaskCreationOptions.AttachedToParent);

            await Task.Factory.StartNew(() =>
            {
                controller.SetFocusAuto(ECameraSettingOption.Auto);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// The reset is sent only while the device reports focus mode Auto. The focal power is read
        /// afterwards in both cases, so the model shows the lens value after this call.
        /// </summary>
        public async Task ExecuteAutoFocusReset()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            if (controller.GetFocusAuto() == ECameraSettingOption.Auto)
            {
                await Task.Factory.StartNew(() =>
                {
                    controller.ExecuteAutoFocusReset();
                }, TaskCreationOptions.AttachedToParent);
            }

            // GetFocalPower stores the value in Model.FocalPower and publishes it.
            await GetFocalPower();
        }

        /// <summary>
        /// Changes only the model flag and publishes; nothing is sent to the device.
        /// </summary>
        public void SetLensControlEnabledInState(bool value)
        {
            Model.IsLensControlEnabled = value;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the connection to the device, stores it, then reads the lens status after the
        /// write so the status belongs to the new connection. SetLensStatus publishes, and the
        /// method publishes again at the end.
        /// </summary>
        public void SetLensConnection(string connection)
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            controller.SetLensConnection(connection);
            Model.LensConnection = connection;
            SetLensStatus(controller.GetLensStatus());

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Stores the status text as given and publishes; the device is not touched.
        /// </summary>
        public void SetLensStatus(string status)
        {
            Model.LensStatus = status;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Stores the edited focal power and publishes. The device write is done separately by
        /// ChangeFocalPowerInDeviceAsync.
        /// </summary>
        public void ChangeFocalPowerInState(float focalPowerValue)
        {
            Model.FocalPower = focalPowerValue;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Returns without touching the device unless real-time input is on and the caller marked
        /// the value valid; otherwise the edit stays in the model, where SetToDevice picks it up.
        /// The blocking controller call runs on a separate task that this method awaits.
        /// </summary>
        public async Task ChangeFocalPowerInDeviceAsync(float focalPowerValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetFocalPower(focalPowerValue);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the stepper value and publishes; ChangeFocusStepperInDeviceAsync does the device
        /// write.
        /// </summary>
        public void ChangeFocusStepperInState(float focusStepperValue)
        {
            Model.FocusStepper = focusStepperValue;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Same guard and off-thread write as ChangeFocalPowerInDeviceAsync, for the focus stepper.
        /// </summary>
        public async Task ChangeFocusStepperInDeviceAsync(float focusStepperValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetFocusStepper(focusStepperValue);
            }, TaskCreationOptions.AttachedToParent);
        }


        /// <summary>
        /// Stores the lower limit as given; no comparison with the upper limit or the value ranges
        /// is made here.
        /// </summary>
        public void ChangeFocusStepperLowerLimitInState(float focusStepperLowerLimitValue)
        {
            Model.FocusStepperLowerLimit = focusStepperLowerLimitValue;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the lower limit only when real-time input is on and the value is valid.
        /// </summary>
        public async Task ChangeFocusStepperLowerLimitInDeviceAsync(float focusStepperLowerLimitValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetFocusStepperLowerLimit(focusStepperLowerLimitValue);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the upper limit as given, without comparing it to the lower limit.
        /// </summary>
        public void ChangeFocusStepperUpperLimitInState(float focusStepperUpperLimitValue)
        {
            Model.FocusStepperUpperLimit = focusStepperUpperLimitValue;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the upper limit only when real-time input is on and the value is valid.
        /// </summary>
        public async Task ChangeFocusStepperUpperLimitInDeviceAsync(float focusStepperUpperLimitValue, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetFocusStepperUpperLimit(focusStepperUpperLimitValue);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Sets the model flag only; the device's autofocus setting is left unchanged.
        /// </summary>
        public void SetAutoFocusEnabledInState(bool value)
        {
            Model.IsFocusAutoEnabled = value;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Stores the focus initialize text only; SetToDevice later sends it through
        /// SetFocusInitialize.
        /// </summary>
        public void SetAutoFocusInitialize(string init)
        {
            Model.FocusInitialize = init;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Reads the connection on the thread pool, stores the result as returned and publishes.
        /// Unlike GetValuesFromDevice, no fallback text replaces a null result.
        /// </summary>
        public async Task<string> GetLensConnection()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var connection = await Task.Run(() => controller.GetLensConnection());
            Model.LensConnection = connection;

            PropagateModelChange(Model);

            return connection;
        }

        /// <summary>
        /// Reads the status off the calling thread, stores it as returned and publishes.
        /// </summary>
        public async Task<string> GetLensStatus()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var status = await Task.Run(() => controller.GetLensStatus());
            Model.LensStatus = status;

            PropagateModelChange(Model);

            return status;
        }

        /// <summary>
        /// Range getters like this one read one bound on the thread pool, store it in the matching
        /// model field, publish, and return it as a double.
        /// </summary>
        public async Task<double> GetFocalPowerMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minFocalPower = await Task.Run(() => controller.GetFocalPowerMin());
            Model.FocalPowerMin = (double)minFocalPower;

            PropagateModelChange(Model);

            return (double)minFocalPower;
        }
        /// <summary>
        /// The model keeps focal power as float, so the reading is narrowed for the model but
        /// returned as double.
        /// </summary>
        public async Task<double> GetFocalPower()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var focalPower = await Task.Run(() => controller.GetFocalPower());
            Model.FocalPower = (float)focalPower;

            PropagateModelChange(Model);

            return (double)focalPower;

        }
        /// <summary>
        /// Upper bound for focal power, stored in FocalPowerMax.
        /// </summary>
        public async Task<double> GetFocalPowerMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxFocalPower = await Task.Run(() => controller.GetFocalPowerMax());
            Model.FocalPowerMax = (double)maxFocalPower;

            PropagateModelChange(Model);

            return (double)maxFocalPower;
        }

        /// <summary>
        /// Lower bound for the focus stepper, stored in FocusStepperMin.
        /// </summary>
        public async Task<double> GetFocusStepperMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minFocusStepper = await Task.Run(() => controller.GetFocusStepperMin());
            Model.FocusStepperMin = (double)minFocusStepper;

            PropagateModelChange(Model);

            return (double)minFocusStepper;
        }
        /// <summary>
        /// Stores the stepper value narrowed to float, as the model keeps it, and returns it as
        /// double.
        /// </summary>
        public async Task<double> GetFocusStepper()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var focusStepper = await Task.Run(() => controller.GetFocusStepper());
            Model.FocusStepper = (float)focusStepper;

            PropagateModelChange(Model);

            return (double)focusStepper;
        }

        /// <summary>
        /// Upper bound for the focus stepper, stored in FocusStepperMax.
        /// </summary>
        public async Task<double> GetFocusStepperMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxFocusStepper = await Task.Run(() => controller.GetFocusStepperMax());
            Model.FocusStepperMax = (double)maxFocusStepper;

            PropagateModelChange(Model);

            return (double)maxFocusStepper;
        }

        /// <summary>
        /// Lower bound of the allowed range for the stepper lower limit.
        /// </summary>
        public async Task<double> GetFocusStepperLowerLimitMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minFocusStepperLowerLimit = await Task.Run(() => controller.GetFocusStepperLowerLimitMin());
            Model.FocusStepperLowerLimitMin = (double)minFocusStepperLowerLimit;

            PropagateModelChange(Model);

            return (double)minFocusStepperLowerLimit;
        }

        /// <summary>
        /// Stores the lower limit narrowed to float and returns it as double.
        /// </summary>
        public async Task<double> GetFocusStepperLowerLimit()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var focusStepper = await Task.Run(() => controller.GetFocusStepperLowerLimit());
            Model.FocusStepperLowerLimit = (float)focusStepper;

            PropagateModelChange(Model);

            return (double)focusStepper;
        }

        /// <summary>
        /// Upper bound of the allowed range for the stepper lower limit.
        /// </summary>
        public async Task<double> GetFocusStepperLowerLimitMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxFocusStepperLowerLimit = await Task.Run(() => controller.GetFocusStepperLowerLimitMax());
            Model.FocusStepperLowerLimitMax = (double)maxFocusStepperLowerLimit;

            PropagateModelChange(Model);

            return (double)maxFocusStepperLowerLimit;
        }

        /// <summary>
        /// Lower bound of the allowed range for the stepper upper limit.
        /// </summary>
        public async Task<double> GetFocusStepperUpperLimitMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minFocusStepperUpperLimit = await Task.Run(() => controller.GetFocusStepperUpperLimitMin());
            Model.FocusStepperUpperLimitMin = (double)minFocusStepperUpperLimit;

            PropagateModelChange(Model);

            return (double)minFocusStepperUpperLimit;
        }

        /// <summary>
        /// Stores the upper limit narrowed to float and returns it as double.
        /// </summary>
        public async Task<double> GetFocusStepperUpperLimit()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var focusStepper = await Task.Run(() => controller.GetFocusStepperUpperLimit());
            Model.FocusStepperUpperLimit = (float)focusStepper;

            PropagateModelChange(Model);

            return (double)focusStepper;
        }

        /// <summary>
        /// Upper bound of the allowed range for the stepper upper limit.
        /// </summary>
        public async Task<double> GetFocusStepperUpperLimitMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxFocusStepperUpperLimit = await Task.Run(() => controller.GetFocusStepperUpperLimitMax());
            Model.FocusStepperUpperLimitMax = (double)maxFocusStepperUpperLimit;

            PropagateModelChange(Model);

            return (double)maxFocusStepperUpperLimit;
        }

        /// <summary>
        /// Stores the real-time flag and publishes. The InDeviceAsync methods take the flag as a
        /// parameter instead of reading this field, so callers must pass its current value.
        /// </summary>
        public void SetRealTimeInput(bool value)
        {
            Model.IsRealTimeInputEnabled = value;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Capability probe: sets IsFocalPowerAllowed from the device, publishes, and returns it.
        /// This flag gates the focal power sections of GetValuesFromDevice and SetToDevice.
        /// </summary>
        public bool IsFocalPowerPresent()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.IsFocalPowerAllowed = controller.IsFocalPowerPresent();

            PropagateModelChange(Model);

            return Model.IsFocalPowerAllowed;
        }

        /// <summary>
        /// Sets IsAutoFocusAllowed, which gates the focus stepper sections of reading and writing.
        /// </summary>
        public bool IsAutoFocusPresent()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.IsAutoFocusAllowed = controller.IsAutoFocusPresent();

            PropagateModelChange(Model);

            return Model.IsAutoFocusAllowed;
        }

        /// <summary>
        /// Sets IsOeAutoFocusAllowed, which gates the OE autofocus sections.
        /// </summary>
        public bool IsOeAutofocusPresent()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.IsOeAutoFocusAllowed = controller.IsOeAutofocusPresent();

            PropagateModelChange(Model);

            return Model.IsOeAutoFocusAllowed;
        }

        /// <summary>
        /// Sets IsOeLensControlAllowed, which gates every OE lens value, OE autofocus included, in
        /// GetValuesFromDevice.
        /// </summary>
        public bool IsOeLensControlPresent()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.IsOeLensControlAllowed = controller.IsOeLensControlPresent();

            PropagateModelChange(Model);

            return Model.IsOeLensControlAllowed;
        }

        /// <summary>
        /// Unlike the value InState methods, this writes to the device at once. It then re-reads
        /// everything with GetValuesFromDevice, because the enable flag decides which autofocus
        /// fields that method reads.
        /// </summary>
        public void SetOeAutofocusEnabledInState(bool value)
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            controller.SetOeAutofocusEnabled(value);
            Model.IsOeAutofocusEnabled = value;

            PropagateModelChange(Model);
            
            GetValuesFromDevice();
        }

        /// <summary>
        /// Writes the enable state, stores it, then re-reads all values. Enabling makes
        /// GetValuesFromDevice also read config data, serial number, temperature, lens mode and
        /// current limits.
        /// </summary>
        public void SetOeLensControlEnabledInState(bool value)
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            controller.SetOeLensControlEnabled(value);
            Model.IsOeLensControlEnabled = value;

            PropagateModelChange(Model);
            
            GetValuesFromDevice();
        }

        /// <summary>
        /// Runs the device's OE autofocus command on a separate task and awaits it; no model field
        /// is updated here.
        /// </summary>
        public async Task ExecuteOeAutoFocus()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.ExecuteOeAutofocus();
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the lens current and publishes; the device write is in
        /// ChangeLensCurrentInDeviceAsync.
        /// </summary>
        public void ChangeLensCurrentInState(float lensCurrent)
        {
            Model.LensCurrent = lensCurrent;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Skips the device unless real-time input is on and the value is valid.
        /// </summary>
        public async Task ChangeLensCurrentInDeviceAsync(float lensCurrent, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            // The current write is awaited before the resulting power is read, so the reading
            // follows the new current. The reading goes into Model.ResultingPower inside the
            // second task.
            await Task.Factory.StartNew(() =>
            {
                controller.SetLensCurrent(lensCurrent);
            }, TaskCreationOptions.AttachedToParent);
            await Task.Factory.StartNew(() =>
            {
                return Model.ResultingPower = controller.GetResultingPower();
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the lens power and publishes; the device write is in
        /// ChangeLensPowerInDeviceAsync.
        /// </summary>
        public void ChangeLensPowerInState(float lensPower)
        {
            Model.LensPower = lensPower;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Skips the device unless real-time input is on and the value is valid.
        /// </summary>
        public async Task ChangeLensPowerInDeviceAsync(float lensPower, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            // The power write is awaited before the resulting current is read, so the reading
            // follows the new power; it lands in Model.ResultingCurrent.
            await Task.Factory.StartNew(() =>
            {
                controller.SetLensPower(lensPower);
            }, TaskCreationOptions.AttachedToParent);
            await Task.Factory.StartNew(() =>
            {
                return Model.ResultingCurrent = controller.GetResultingCurrent();
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the AOI X offset and publishes.
        /// </summary>
        public void ChangeAoiOffsetXInState(float aoiOffsetX)
        {
            Model.AOIOffsetX = aoiOffsetX;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the X offset only under the real-time and validity guard.
        /// </summary>
        public async Task ChangeAoiOffsetXInDeviceAsync(float aoiOffsetX, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetAoiOffsetX(aoiOffsetX);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the AOI Y offset and publishes.
        /// </summary>
        public void ChangeAoiOffsetYInState(float aoiOffsetY)
        {
            Model.AOIOffsetY = aoiOffsetY;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the Y offset only under the real-time and validity guard.
        /// </summary>
        public async Task ChangeAoiOffsetYInDeviceAsync(float aoiOffsetY, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetAoiOffsetY(aoiOffsetY);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the autofocus start power, used in power mode.
        /// </summary>
        public void ChangeStartPowerInState(float startPower)
        {
            Model.StartPower = startPower;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the start power only under the real-time and validity guard.
        /// </summary>
        public async Task ChangeStartPowerInDeviceAsync(float startPower, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetStartPower(startPower);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the autofocus stop power, used in power mode.
        /// </summary>
        public void ChangeStopPowerInState(float stopPower)
        {
            Model.StopPower = stopPower;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the stop power only under the real-time and validity guard.
        /// </summary>
        public async Task ChangeStopPowerInDeviceAsync(float stopPower, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetStopPower(stopPower);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the autofocus start current, used in current mode.
        /// </summary>
        public void ChangeStartCurrentInState(float startCurrent)
        {
            Model.StartCurrent = startCurrent;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the start current only under the real-time and validity guard.
        /// </summary>
        public async Task ChangeStartCurrentInDeviceAsync(float startCurrent, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetStartCurrent(startCurrent);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the autofocus stop current, used in current mode.
        /// </summary>
        public void ChangeStopCurrentInState(float stopCurrent)
        {
            Model.StopCurrent = stopCurrent;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the stop current only under the real-time and validity guard.
        /// </summary>
        public async Task ChangeStopCurrentInDeviceAsync(float stopCurrent, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() =>
            {
                controller.SetStopCurrent(stopCurrent);
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the frame count as a float, the type used throughout this class.
        /// </summary>
        public void ChangeAutofocusFrameCountInState(float autofocusFrameCount)
        {
            Model.AutofocusFrameCount = autofocusFrameCount;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes the frame count only under the real-time and validity guard.
        /// </summary>
        public async Task ChangeAutofocusFrameCountInDeviceAsync(float autofocusFrameCount, bool isRealTimeInputEnabled, bool isValid)
        {
            if (!isRealTimeInputEnabled || !isValid)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            await Task.Factory.StartNew(() => { controller.SetAutofocusFrameCount(autofocusFrameCount); }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Bounds of the allowed range for the maximum positive current, stored without a cast.
        /// </summary>
        public async Task<double> GetMaxPositiveCurrentMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minMaxPositiveCurrent = await Task.Run(() => controller.GetMaxPositiveCurrentMin());
            Model.MaxPositiveCurrentMin = minMaxPositiveCurrent;

            PropagateModelChange(Model);

            return minMaxPositiveCurrent;
        }

        public async Task<double> GetMaxPositiveCurrentMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxMaxPositiveCurrent = await Task.Run(() => controller.GetMaxPositiveCurrentMax());
            Model.MaxPositiveCurrentMax = maxMaxPositiveCurrent;

            PropagateModelChange(Model);

            return maxMaxPositiveCurrent;
        }

        /// <summary>
        /// Bounds of the allowed range for the maximum negative current.
        /// </summary>
        public async Task<double> GetMaxNegativeCurrentMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minMaxNegativeCurrent = await Task.Run(() => controller.GetMaxNegativeCurrentMin());
            Model.MaxNegativeCurrentMin = minMaxNegativeCurrent;

            PropagateModelChange(Model);

            return minMaxNegativeCurrent;
        }

        public async Task<double> GetMaxNegativeCurrentMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxMaxNegativeCurrent = await Task.Run(() => controller.GetMaxNegativeCurrentMax());
            Model.MaxNegativeCurrentMax = maxMaxNegativeCurrent;

            PropagateModelChange(Model);

            return maxMaxNegativeCurrent;
        }

        /// <summary>
        /// The lens current range is built from other device ranges: the minimum comes from
        /// GetMaxNegativeCurrentMin, and GetLensCurrentMax takes the maximum from
        /// GetMaxPositiveCurrentMax.
        /// </summary>
        public async Task<double> GetLensCurrentMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minLensCurrent = await Task.Run(() => controller.GetMaxNegativeCurrentMin());
            Model.LensCurrentMin = minLensCurrent;

            PropagateModelChange(Model);

            return minLensCurrent;
        }

        /// <summary>
        /// The upper bound is the top of the maximum positive current range.
        /// </summary>
        public async Task<double> GetLensCurrentMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxLensCurrent = await Task.Run(() => controller.GetMaxPositiveCurrentMax());
            Model.LensCurrentMax = maxLensCurrent;

            PropagateModelChange(Model);

            return maxLensCurrent;
        }

        /// <summary>
        /// Lower bound for lens power, stored in LensPowerMin.
        /// </summary>
        public async Task<double> GetLensPowerMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minLensPower = await Task.Run(() => controller.GetLensPowerMin());
            Model.LensPowerMin = minLensPower;

            PropagateModelChange(Model);

            return minLensPower;
        }

        /// <summary>
        /// Upper bound for lens power, stored in LensPowerMax.
        /// </summary>
        public async Task<double> GetLensPowerMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxLensPower = await Task.Run(() => controller.GetLensPowerMax());
            Model.LensPowerMax = maxLensPower;

            PropagateModelChange(Model);

            return maxLensPower;
        }

        /// <summary>
        /// Bounds for the AOI X offset, stored in AOIOffsetXMin and AOIOffsetXMax.
        /// </summary>
        public async Task<double> GetAOIOffsetXMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minAoiOffsetX = await Task.Run(() => controller.GetAOIOffsetXMin());
            Model.AOIOffsetXMin = minAoiOffsetX;

            PropagateModelChange(Model);
            return minAoiOffsetX;
        }

        public async Task<double> GetAOIOffsetXMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxAoiOffsetX = await Task.Run(() => controller.GetAOIOffsetXMax());
            Model.AOIOffsetXMax = maxAoiOffsetX;

            PropagateModelChange(Model);

            return maxAoiOffsetX;
        }

        /// <summary>
        /// Bounds for the AOI Y offset.
        /// </summary>
        public async Task<double> GetAOIOffsetYMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minAoiOffsetY = await Task.Run(() => controller.GetAOIOffsetYMin());
            Model.AOIOffsetYMin = minAoiOffsetY;

            PropagateModelChange(Model);
            return minAoiOffsetY;
        }

        public async Task<double> GetAOIOffsetYMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxAoiOffsetY = await Task.Run(() => controller.GetAOIOffsetYMax());
            Model.AOIOffsetYMax = maxAoiOffsetY;

            PropagateModelChange(Model);

            return maxAoiOffsetY;
        }

        /// <summary>
        /// Bounds for the autofocus frame count.
        /// </summary>
        public async Task<double> GetAutofocusFrameCountMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minAutofocusFrameCount = await Task.Run(() => controller.GetAutofocusFrameCountMin());
            Model.AutofocusFrameCountMin = minAutofocusFrameCount;

            PropagateModelChange(Model);

            return minAutofocusFrameCount;
        }

        public async Task<double> GetAutofocusFrameCountMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxAutofocusFrameCount = await Task.Run(() => controller.GetAutofocusFrameCountMax());
            Model.AutofocusFrameCountMax = maxAutofocusFrameCount;

            PropagateModelChange(Model);

            return maxAutofocusFrameCount;
        }

        /// <summary>
        /// Start and stop current bounds go to fields named ...Minimum and ...Maximum rather than
        /// ...Min and ...Max.
        /// </summary>
        public async Task<double> GetStartCurrentMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minStartCurrent = await Task.Run(() => controller.GetStartCurrentMin());
            Model.StartCurrentMinimum = minStartCurrent;

            PropagateModelChange(Model);

            return minStartCurrent;
        }

        public async Task<double> GetStartCurrentMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxStartCurrent = await Task.Run(() => controller.GetStartCurrentMax());
            Model.StartCurrentMaximum = maxStartCurrent;

            PropagateModelChange(Model);

            return maxStartCurrent;
        }

        public async Task<double> GetStopCurrentMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minStopCurrent = await Task.Run(() => controller.GetStopCurrentMin());
            Model.StopCurrentMinimum = minStopCurrent;

            PropagateModelChange(Model);

            return minStopCurrent;
        }

        public async Task<double> GetStopCurrentMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxStopCurrent = await Task.Run(() => controller.GetStopCurrentMax());
            Model.StopCurrentMaximum = maxStopCurrent;

            PropagateModelChange(Model);

            return maxStopCurrent;
        }

        /// <summary>
        /// Stop and start power bounds, also stored in ...Minimum and ...Maximum fields.
        /// </summary>
        public async Task<double> GetStopPowerMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minStopPower = await Task.Run(() => controller.GetStopPowerMin());
            Model.StopPowerMinimum = minStopPower;

            PropagateModelChange(Model);

            return minStopPower;
        }

        public async Task<double> GetStopPowerMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxStopPower = await Task.Run(() => controller.GetStopPowerMax());
            Model.StopPowerMaximum = maxStopPower;

            PropagateModelChange(Model);

            return maxStopPower;
        }

        public async Task<double> GetStartPowerMin()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var minStartPower = await Task.Run(() => controller.GetStartPowerMin());
            Model.StartPowerMinimum = minStartPower;

            PropagateModelChange(Model);

            return minStartPower;
        }

        public async Task<double> GetStartPowerMax()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var maxStartPower = await Task.Run(() => controller.GetStartPowerMax());
            Model.StartPowerMaximum = maxStartPower;

            PropagateModelChange(Model);

            return maxStartPower;
        }

        /// <summary>
        /// Stores the chosen AOI size label and publishes.
        /// </summary>
        public void SetSelectedAOISizeOptionInState(string value)
        {
            Model.SelectedAOISizeOption = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Guarded by the real-time flag only; there is no validity parameter. The label is mapped
        /// by ConvertStringToAOISizeOption before the write.
        /// </summary>
        public async Task SetSelectedAOISizeOptionInDevice(string value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() =>
            {
                controller.SetAoiSizeOption(ConvertStringToAOISizeOption(value));
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the chosen config data label and publishes.
        /// </summary>
        public void SetSelectedConfigDataOptionInState(string value)
        {
            Model.SelectedConfigDataOption = value;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Writes only when real-time input is on; the EEPROM label becomes EepromConfigData, any
        /// other text ManualConfigData.
        /// </summary>
        public async Task SetSelectedConfigDataOptionInDevice(string value, bool isRealTimeInputEnabled)
        {
            if (!isRealTimeInputEnabled)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() =>
            {
                controller.SetConfigDataOption(ConvertStringToConfigDataOption(value));
            }, TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Stores the device mode as enum name text, the same form GetValuesFromDevice uses, and
        /// returns it.
        /// </summary>
        public string GetSelectedLensModeOption()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.SelectedLensModeOption = controller.GetSelectedLensMode().ToString();

            PropagateModelChange(Model);

            return Model.SelectedLensModeOption;
        }

        /// <summary>
        /// Unlike most InState methods, this writes the mode to the device at once, whatever the
        /// real-time flag is. The current mode label maps to CurrentMode and any other text to
        /// PowerMode.
        /// </summary>
        public void SetSelectedLensModeOptionInState(string value)
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            controller.SetLensModeOption(ConvertStringToLensModeOption(value));
            Model.SelectedLensModeOption = value;

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Reads the lens mode from the device and treats any text other than "PowerMode" as
        /// current mode. In that case it also reads lens current, resulting power and the OE
        /// autofocus enable state, plus start and stop currents when that state is on.
        /// IsPowerLensModeSelected is not changed here.
        /// </summary>
        public bool IsCurrentLensModeSelected()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.SelectedLensModeOption = controller.GetSelectedLensMode().ToString();
            if (Model.SelectedLensModeOption == "PowerMode")
            {
                Model.IsCurrentLensModeSelected = false;
            }
            else
            {
                Model.IsCurrentLensModeSelected = true;
                Model.LensCurrent = controller.GetLensCurrent();
                Model.ResultingPower = controller.GetResultingPower();
                // The OE autofocus enable state is stored in IsFocusAutoEnabled, the same field
                // GetValuesFromDevice fills from IsAutoFocusPresent.
                Model.IsFocusAutoEnabled = controller.GetOeAutofocusEnabled();
                if (Model.IsFocusAutoEnabled)
                {
                    Model.StartCurrent = controller.GetStartCurrent();
                    Model.StopCurrent = controller.GetStopCurrent();
                }
            }

            PropagateModelChange(Model);

            return Model.IsCurrentLensModeSelected;
        }

        /// <summary>
        /// Mirrors IsCurrentLensModeSelected: any mode text other than "CurrentMode" counts as
        /// power mode, and the power-side fields are read. IsCurrentLensModeSelected is not changed
        /// here.
        /// </summary>
        public bool IsPowerLensModeSelected()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            Model.SelectedLensModeOption = controller.GetSelectedLensMode().ToString();
            if (Model.SelectedLensModeOption == "CurrentMode")
            {
                Model.IsPowerLensModeSelected = false;
            }
            else
            {
                Model.IsPowerLensModeSelected = true;
                Model.LensPower = controller.GetLensPower();
                Model.ResultingCurrent = controller.GetResultingCurrent();
                Model.IsFocusAutoEnabled = controller.GetOeAutofocusEnabled();
                if (Model.IsFocusAutoEnabled)
                {
                    Model.StartPower = controller.GetStartPower();
                    Model.StopPower = controller.GetStopPower();
                }
            }

            PropagateModelChange(Model);

            return Model.IsPowerLensModeSelected;
        }


        /// <summary>
        /// Only text equal to the EEPROM label maps to EepromConfigData; every other text, null
        /// included, maps to ManualConfigData.
        /// </summary>
        private EConfigDataOptions ConvertStringToConfigDataOption(string configData)
        {
            if (configData == Localization.LensControl_GartaVik_ConfigData_EEPROM)
            {
                return EConfigDataOptions.EepromConfigData;
            }

            return EConfigDataOptions.ManualConfigData;
        }

        /// <summary>
        /// Compares with the localized current mode label only. The enum name "CurrentMode" gives
        /// CurrentMode just when it equals that label, otherwise PowerMode, which is why
        /// SetToDevice tries Enum.TryParse first.
        /// </summary>
        private ELensModeOptions ConvertStringToLensModeOption(string lensMode)
        {
            if (lensMode == Localization.LensControl_GartaVik_LensMode_CurrentMode)
            {
                return ELensModeOptions.CurrentMode;
            }

            return ELensModeOptions.PowerMode;
        }

        /// <summary>
        /// Labels are tested from XL down to M; any other text, the S label included, falls through
        /// to S.
        /// </summary>
        private EAutofocusAoiSizeOptions ConvertStringToAOISizeOption(string aoiSize)
        {
            if (aoiSize == Localization.LensControl_GartaVik_AutofocusAOISize_XL)
            {
                return EAutofocusAoiSizeOptions.XL;
            }
            
            if (aoiSize == Localization.LensControl_GartaVik_AutofocusAOISize_L)
            {
                return EAutofocusAoiSizeOptions.L;
            }

            if (aoiSize == Localization.LensControl_GartaVik_AutofocusAOISize_M)
            {
                return EAutofocusAoiSizeOptions.M;
            }

            return EAutofocusAoiSizeOptions.S;
        }
    }
}
