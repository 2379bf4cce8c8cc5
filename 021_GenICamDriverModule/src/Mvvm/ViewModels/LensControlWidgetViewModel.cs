/*
 * Connects a lens-control widget's view to a view executor. Each editable lens, focus-stepper and
 * autofocus value lives in one FloatDataModel that several string properties expose. Edits from
 * the view are rounded and validated, then sent to the executor, which writes them to shared state
 * and to the device. Updates flow back through OnViewExecutorChange, which copies a
 * LensControlWidgetModel snapshot into the properties only where a value differs. The
 * Get*Boundaries methods read validation ranges from the executor and register them in Rules under
 * each value's Text property name, the same name IsValid checks before a device write.
 * PostRegistration, the enable switches and the lens-mode choice decide which ranges load, and
 * ReadValues asks for device values only after all of them are registered.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Mvvm.ViewExecutors;
using LorsaLix;
using System;
using System.Collections.Generic;
using System.Globalization;
using GenICamDriverModule.Resources;
using Prism.Commands;
using System.Windows.Input;
using System.Threading.Tasks;

namespace GenICamDriverModule.Mvvm.ViewModels;

/// <summary>
/// ViewExecutorModule, Rules, IsValid, SetWhenAvailable, SetPropertyIfStable and the string
/// overload of SetProperty are not declared here and come through the inherited base. The generic
/// arguments bind that base to this widget's executor interface and model type.
/// </summary>
public class LensControlWidgetViewModel : AbstractWidgetRealTimeSliderViewModel<ILensControlWidgetViewExecutor, LensControlWidgetModel, LensControlWidgetViewModel>
{
    /// <summary>
    /// Every InDevice call in this class reads this field directly and passes it to the executor as
    /// a flag. OnViewExecutorChange therefore assigns it first, so device writes triggered later in
    /// the same update see the model's flag instead of the previous one.
    /// </summary>
    private bool _isRealTimeInputEnabled;
    /// <summary>
    /// Backing flag for IsLensControlEnabled. Its setter also drives LensConnection and the stepper
    /// and focal power reads, so assign it only through the property.
    /// </summary>
    private bool _isLensControlEnabled;
    private bool _isOeLensControlEnabled;
    private string _lensConnection;
    private string _lensStatus;

    /// <summary>
    /// The focus-lost commands below fire when an input loses focus. Each one commits the field's
    /// current FloatDataModel value, writing it first into executor state and then to the device
    /// together with the real-time flag and the validity of that field.
    /// </summary>
    public ICommand SetToDeviceCommand { get; set; }
    public ICommand FocalPowerFocusLostCommand { get; set; }
    public ICommand FocusStepperFocusLostCommand { get; set; }
    public ICommand FocusStepperLowerLimitFocusLostCommand { get; set; }
    public ICommand FocusStepperUpperLimitFocusLostCommand { get; set; }
    public ICommand ExecuteAutoFocusCommand { get; set; }
    public ICommand ExecuteAutoFocusResetCommand { get; set; }
    public ICommand LensCurrentFocusLostCommand { get; set; }
    public ICommand LensPowerFocusLostCommand { get; set; }
    public ICommand AOIOffsetXFocusLostCommand { get; set; }
    public ICommand AOIOffsetYFocusLostCommand { get; set; }
    public ICommand StartPowerFocusLostCommand { get; set; }
    public ICommand StopPowerFocusLostCommand { get; set; }
    public ICommand StartCurrentFocusLostCommand { get; set; }
    public ICommand StopCurrentFocusLostCommand { get; set; }
    public ICommand AutofocusFrameCountFocusLostCommand { get; set; }
    public ICommand ExecuteOeAutoFocusCommand { get; set; }

    /// <summary>
    /// Responds only to the UpdateFocalPower shared event code and ignores every other code. The
    /// two blocks are independent, so both run when focal power and OE lens control are both
    /// allowed.
    /// </summary>
    protected override void ElectronicSharedEventInvoked(WidgetId widgetId, long eventCode)
    {
        if (eventCode == (long)EGenICamLensControlWidgetEvent.UpdateFocalPower)
        {
            if (IsFocalPowerAllowed)
            {
                // The focal power is fetched from the executor and then committed again through
                // FocalPowerFocusLost. As a result the current _focalPower value reaches both
                // state and device, just as if the user had left the field.
                ViewExecutorModule.GetFocalPower();
                FocalPowerFocusLost();
            }

            if (IsOeLensControlAllowed)
            {
                // When OE lens control is present, the event also triggers a full device read. Its
                // results come back later through OnViewExecutorChange.
                ViewExecutorModule.GetValuesFromDevice();
            } 
        }
    }

    /// <summary>
    /// Wires every command to the executor or to a focus-lost handler. No command has a can-execute
    /// condition, so the view has to decide itself when they are clickable, for example through
    /// IsSetToDeviceEnabled.
    /// </summary>
    public LensControlWidgetViewModel()
    {
        // SetToDevice takes no arguments. The executor is expected to push whatever it holds in
        // state, which the focus-lost handlers fill when real-time input is off.
        SetToDeviceCommand = new DelegateCommand(() => { ViewExecutorModule.SetToDevice(); });
        FocalPowerFocusLostCommand = new DelegateCommand(FocalPowerFocusLost);
        FocusStepperFocusLostCommand = new DelegateCommand(FocusStepperFocusLost);
        FocusStepperLowerLimitFocusLostCommand = new DelegateCommand(FocusStepperLowerLimitFocusLost);
        FocusStepperUpperLimitFocusLostCommand = new DelegateCommand(FocusStepperUpperLimitFocusLost);
        ExecuteAutoFocusCommand = new DelegateCommand(() => { ViewExecutorModule.ExecuteAutoFocus(); });
        ExecuteAutoFocusResetCommand = new DelegateCommand(() => { ViewExecutorModule.ExecuteAutoFocusReset(); });
        LensCurrentFocusLostCommand = new DelegateCommand(LensCurrentFocusLost);
        LensPowerFocusLostCommand = new DelegateCommand(LensPowerFocusLost);
        AOIOffsetXFocusLostCommand = new DelegateCommand(AOIOffsetXFocusLost);
        AOIOffsetYFocusLostCommand = new DelegateCommand(AOIOffsetYFocusLost);
        StartPowerFocusLostCommand = new DelegateCommand(StartPowerFocusLost);
        StopPowerFocusLostCommand = new DelegateCommand(StopPowerFocusLost);
        StartCurrentFocusLostCommand = new DelegateCommand(StartCurrentFocusLost);
        StopCurrentFocusLostCommand = new DelegateCommand(StopCurrentFocusLost);
        AutofocusFrameCountFocusLostCommand = new DelegateCommand(AutofocusFrameCountFocusLost);
        ExecuteOeAutoFocusCommand = new DelegateCommand(() => { ViewExecutorModule.ExecuteOeAutoFocus(); });
    }

    /// <summary>
    /// Each focus-lost handler follows the same two-step order. The state write comes first, so the
    /// executor's state already holds the value when the asynchronous device write starts.
    /// </summary>
    private void FocalPowerFocusLost()
    {
       ViewExecutorModule.ChangeFocalPowerInState(_focalPower.Value);
       // IsValid looks up the rule that GetFocalPowerBoundaries registers under the same
       // FocalPowerText name. The executor receives the value together with whether it lies inside
       // the device range read there, and decides itself what to do with an invalid value.
       ViewExecutorModule.ChangeFocalPowerInDeviceAsync(_focalPower.Value, _isRealTimeInputEnabled, IsValid(nameof(FocalPowerText)));
    }

    private void FocusStepperFocusLost()
    {
       ViewExecutorModule.ChangeFocusStepperInState(_focusStepper.Value);
       // The validity flag depends on the FocusStepperText rule, which GetFocusStepperBoundaries
       // adds only when the executor reports autofocus present.
       ViewExecutorModule.ChangeFocusStepperInDeviceAsync(_focusStepper.Value, _isRealTimeInputEnabled, IsValid(nameof(FocusStepperText)));
    }

    private void FocusStepperLowerLimitFocusLost()
    {
       ViewExecutorModule.ChangeFocusStepperLowerLimitInState(_focusStepperLowerLimit.Value);
       // The range for this value is registered under FocusStepperLowerLimitText by
       // GetFocusStepperLowerLimitBoundaries, again only when autofocus is present.
       ViewExecutorModule.ChangeFocusStepperLowerLimitInDeviceAsync(_focusStepperLowerLimit.Value, _isRealTimeInputEnabled, IsValid(nameof(FocusStepperLowerLimitText)));
    }

    private void FocusStepperUpperLimitFocusLost()
    {
       ViewExecutorModule.ChangeFocusStepperUpperLimitInState(_focusStepperUpperLimit.Value);
       // Mirrors the lower-limit handler, with the rule coming from
       // GetFocusStepperUpperLimitBoundaries.
       ViewExecutorModule.ChangeFocusStepperUpperLimitInDeviceAsync(_focusStepperUpperLimit.Value, _isRealTimeInputEnabled, IsValid(nameof(FocusStepperUpperLimitText)));
    }

    private void LensCurrentFocusLost()
    {
       ViewExecutorModule.ChangeLensCurrentInState(_lensCurrent.Value);
       // The LensCurrentText rule exists only after GetLensCurrentBoundaries ran while current
       // mode was selected, so in power mode this flag comes from whatever Rules holds under that
       // name.
       ViewExecutorModule.ChangeLensCurrentInDeviceAsync(_lensCurrent.Value, _isRealTimeInputEnabled, IsValid(nameof(LensCurrentText)));
    }

    private void LensPowerFocusLost()
    {
       ViewExecutorModule.ChangeLensPowerInState(_lensPower.Value);
       // The LensPowerText rule is added only while power mode is selected, the counterpart of the
       // lens current case above.
       ViewExecutorModule.ChangeLensPowerInDeviceAsync(_lensPower.Value, _isRealTimeInputEnabled, IsValid(nameof(LensPowerText)));
    }

    private void AOIOffsetXFocusLost()
    {
       ViewExecutorModule.ChangeAoiOffsetXInState(_aoiOffsetX.Value);
       // The AOI offset ranges are loaded by ReadValues only while OE autofocus is enabled, so the
       // validity flag here depends on that switch having been on during a read.
       ViewExecutorModule.ChangeAoiOffsetXInDeviceAsync(_aoiOffsetX.Value, _isRealTimeInputEnabled, IsValid(nameof(AOIOffsetXText)));
    }

    private void AOIOffsetYFocusLost()
    {
       ViewExecutorModule.ChangeAoiOffsetYInState(_aoiOffsetY.Value);
       ViewExecutorModule.ChangeAoiOffsetYInDeviceAsync(_aoiOffsetY.Value, _isRealTimeInputEnabled, IsValid(nameof(AOIOffsetYText)));
    }

    private void StartPowerFocusLost()
    {
       ViewExecutorModule.ChangeStartPowerInState(_startPower.Value);
       ViewExecutorModule.ChangeStartPowerInDeviceAsync(_startPower.Value, _isRealTimeInputEnabled, IsValid(nameof(StartPowerText)));
       // Changing the start power re-reads the power start and stop ranges, because passing false
       // selects the power pair in UpdateOeAutofocusBoundaries.
       UpdateOeAutofocusBoundaries(false);
    }

    private void StopPowerFocusLost()
    {
       ViewExecutorModule.ChangeStopPowerInState(_stopPower.Value);
       ViewExecutorModule.ChangeStopPowerInDeviceAsync(_stopPower.Value, _isRealTimeInputEnabled, IsValid(nameof(StopPowerText)));
       // Same power-pair refresh as StartPowerFocusLost, so editing either end of the power sweep
       // reloads the ranges of both ends.
       UpdateOeAutofocusBoundaries(false);
    }

    private void StartCurrentFocusLost()
    {
       ViewExecutorModule.ChangeStartCurrentInState(_startCurrent.Value);
       ViewExecutorModule.ChangeStartCurrentInDeviceAsync(_startCurrent.Value, _isRealTimeInputEnabled, IsValid(nameof(StartCurrentText)));
       // Passing true selects the current pair, so the start and stop current ranges are re-read
       // after this edit.
       UpdateOeAutofocusBoundaries(true);
    }

    private void StopCurrentFocusLost()
    {
       ViewExecutorModule.ChangeStopCurrentInState(_stopCurrent.Value);
       ViewExecutorModule.ChangeStopCurrentInDeviceAsync(_stopCurrent.Value, _isRealTimeInputEnabled, IsValid(nameof(StopCurrentText)));
       UpdateOeAutofocusBoundaries(true);
    }

    /// <summary>
    /// Picks which autofocus sweep ranges to reload. With false it reloads the start and stop power
    /// ranges, and with true, the default, the start and stop current ranges. The called methods
    /// still apply their own gates: a lens mode check, and adding the rule only while real-time
    /// input is enabled.
    /// </summary>
    private void UpdateOeAutofocusBoundaries(bool isCurrent = true)
    {
        if (!isCurrent)
        {
            // The returned tasks are not awaited here, so the rule updates finish after this
            // method has returned.
            GetStartPowerBoundaries();
           
        }
        else
        {
            GetStartCurrentBoundaries();
        }
        // The second check repeats the first, and together they always start exactly one start
        // method and one stop method from the same pair.
        if (!isCurrent)
        {
            GetStopPowerBoundaries();

        }
        else
        {
            GetStopCurrentBoundaries();
        }
    }

    /// <summary>
    /// The frame-count rule is registered only when ReadValues ran with OE autofocus enabled.
    /// </summary>
    private void AutofocusFrameCountFocusLost()
    {
       ViewExecutorModule.ChangeAutofocusFrameCountInState(_autofocusFrameCount.Value);
       ViewExecutorModule.ChangeAutofocusFrameCountInDeviceAsync(_autofocusFrameCount.Value, _isRealTimeInputEnabled, IsValid(nameof(AutofocusFrameCountText)));
    }

    /// <summary>
    /// Real-time input switch. Besides storing the value, it updates the derived button state and
    /// informs the executor, and every later InDevice call passes it along.
    /// </summary>
    public bool IsRealTimeInputEnabled
    {
        get { return _isRealTimeInputEnabled; }
        set 
        { 
            SetProperty(ref _isRealTimeInputEnabled, value);
            // IsSetToDeviceEnabled has no backing field and only derives from this flag, so its
            // change notification must be raised by hand here or the view would keep the old
            // enabled state.
            RaisePropertyChanged(nameof(IsSetToDeviceEnabled));
            // The executor is told even when SetProperty found no change, because the call does
            // not depend on SetProperty's result.
            ViewExecutorModule.SetRealTimeInput(value);
        }
    }

    /// <summary>
    /// Always the inverse of IsRealTimeInputEnabled: the manual SetToDevice path is offered only
    /// while edits are not pushed live.
    /// </summary>
    public bool IsSetToDeviceEnabled
    {
      get { return IsRealTimeInputEnabled == false; }
    }

    /// <summary>
    /// Besides raising the change, the setter pushes the text to the executor. The
    /// IsLensControlEnabled setter writes "Connect" or "NotConnect" here, and OnViewExecutorChange
    /// may then overwrite that with the model's own value.
    /// </summary>
    public string LensConnection
    {
      get { return _lensConnection; }
      set 
      { 
         SetProperty(ref _lensConnection, value);
         ViewExecutorModule.SetLensConnection(_lensConnection);
      }
    }

    /// <summary>
    /// Toggles classic lens control. The flag goes into state, then the connection text is set, and
    /// enabling also requests the stepper position and both limits. Focal power is requested in
    /// both cases.
    /// </summary>
    public bool IsLensControlEnabled
    {
      get { return _isLensControlEnabled; }
      set 
      {
         SetProperty(ref _isLensControlEnabled, value);
         ViewExecutorModule.SetLensControlEnabledInState(_isLensControlEnabled);

         if (_isLensControlEnabled == false)
         {
            // Assigning through the LensConnection property, not the field, so SetLensConnection
            // on the executor also receives the text.
            LensConnection = "NotConnect";
         }
         else
         {
            LensConnection = "Connect";

            // The three stepper reads run only on enable, since after disabling there is no
            // connected lens to read from.
            ViewExecutorModule.GetFocusStepper();
            ViewExecutorModule.GetFocusStepperLowerLimit();
            ViewExecutorModule.GetFocusStepperUpperLimit();
         }

         // Runs after either branch, so both switching on and switching off request a fresh focal
         // power.
         ViewExecutorModule.GetFocalPower();
      }
    }

    /// <summary>
    /// Toggles OE lens control. After writing the flag to state it calls UpdateOeSliders, which may
    /// start a full range and value read.
    /// </summary>
    public bool IsOeLensControlEnabled
    {
        get { return _isOeLensControlEnabled; }
        set
        {
            SetProperty(ref _isOeLensControlEnabled, value);
            ViewExecutorModule.SetOeLensControlEnabledInState(_isOeLensControlEnabled);
            UpdateOeSliders();
        }
    }

    /// <summary>
    /// Reloads the lens mode from the executor and, only while OE lens control is enabled, calls
    /// ReadValues. ReadValues is started without awaiting, so this method returns before the ranges
    /// arrive.
    /// </summary>
    private void UpdateOeSliders()
    {
        // Assigning through the property runs the SelectedLensModeOption setter. That setter sets
        // the mode flags before ReadValues checks them to decide which current or power ranges to
        // load.
        SelectedLensModeOption = ViewExecutorModule.GetSelectedLensModeOption();
        if (IsOeLensControlEnabled)
        {
            ReadValues();
        }
    }

    /// <summary>
    /// The status text is mirrored to the executor on every assignment, including assignments from
    /// OnViewExecutorChange.
    /// </summary>
    public string LensStatus
    {
        get { return _lensStatus; }
        set
        {
           SetProperty(ref _lensStatus, value);
           ViewExecutorModule.SetLensStatus(_lensStatus);
        }
    }

    private bool _isFocusAutoEnabled;
    /// <summary>
    /// Automatic focus flag. It is mirrored into executor state and updated from the model only
    /// while classic lens control is enabled.
    /// </summary>
    public bool IsFocusAutoEnabled
    {
        get { return _isFocusAutoEnabled; }
        set
        {
            SetProperty(ref _isFocusAutoEnabled, value);
            ViewExecutorModule.SetAutoFocusEnabledInState(_isFocusAutoEnabled);
        }
    }

    private string _focusInitialize;
    /// <summary>
    /// The initialization text is passed to the executor in the same way, and OnViewExecutorChange
    /// refreshes it only inside the lens-control block.
    /// </summary>
    public string FocusInitialize
    {
      get { return _focusInitialize; }
      set 
      { 
         SetProperty(ref _focusInitialize, value);
         ViewExecutorModule.SetAutoFocusInitialize(_focusInitialize);
      }
    }

    //Letztgültiger Wert Focal Power
    private FloatDataModel _focalPower = new FloatDataModel(0.0f);

    /// <summary>
    /// One of three string views over _focalPower. This Text form assigns directly, without
    /// rounding or any executor call, and its name is the key for the focal power validation rule.
    /// </summary>
    public string FocalPowerText
    {
      get { return _focalPower.Representation; }
      set { SetProperty(ref _focalPower, value); }
    }

    //focal power
    public string FocalPower
    {
        get { return _focalPower.Representation; }
      set
      {
        // Text that parses as a number in the current culture is rounded to two decimals and
        // turned back into text before storing. For example "1.23456" becomes "1.23", or "1,23456"
        // becomes "1,23" under a comma culture. Text that does not parse is passed on unchanged.
        if (double.TryParse(value, out var result))
        {
          value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
        }

        // The executor call only runs if the base SetProperty reports a change, and only if the
        // parsed value is not NaN. This keeps unchanged or unparsable input from reaching the
        // device.
        if (SetProperty(ref _focalPower, value))
        if (!double.IsNaN(_focalPower.Value) && !float.IsNaN(_focalPower.Value))
        {
          // The device write is handed to SetWhenAvailable as a callback, together with the model,
          // instead of running directly. The real-time flag and the validity are read when the
          // callback runs.
          SetWhenAvailable(_focalPower, () => 
          {
             ViewExecutorModule.ChangeFocalPowerInDeviceAsync(_focalPower.Value, _isRealTimeInputEnabled, IsValid(nameof(FocalPowerText)));
          });
        }
      }
   }

    //Angezeigter Wert FocalPower
    public string FocalPowerState
    {
        get { return _focalPower.Representation; }
        set
        {
            // The incoming value is not used. SetPropertyIfStable receives the existing model and
            // a callback that copies its current value into executor state.
            SetPropertyIfStable(_focalPower, () =>
                                             {
                                                ViewExecutorModule.ChangeFocalPowerInState(_focalPower.Value);
                                             });
        }
    }

    /// <summary>
    /// The displayed range comes only from the model in OnViewExecutorChange. The validation range
    /// is read separately from the executor in GetFocalPowerBoundaries, so the two may differ.
    /// </summary>
    private double _focalPowerMin;

    public double FocalPowerMin
    {
        get { return _focalPowerMin; }
        set { SetProperty(ref _focalPowerMin, value); }
    }

    private double _focalPowerMax;

    public double FocalPowerMax
    {
        get { return _focalPowerMax; }
        set { SetProperty(ref _focalPowerMax, value); }
    }

    //Letztgültiger Wert StepperMotorPosition
    private FloatDataModel _focusStepper = new FloatDataModel(0.0f);

    /// <summary>
    /// Raw view of the stepper position, and the rule key used by GetFocusStepperBoundaries and
    /// IsValid.
    /// </summary>
    public string FocusStepperText
    {
        get { return _focusStepper.Representation; }
        set { SetProperty(ref _focusStepper, value); }
    }

    //focusStepperMotorPosition
    public string FocusStepper
    {
        get { return _focusStepper.Representation; }
        set
        {
            // Same two-decimal rounding as FocalPower. For example "250.006" becomes "250.01"
            // before SetProperty parses it.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if(SetProperty(ref _focusStepper, value))
            if (!double.IsNaN(_focusStepper.Value) && !float.IsNaN(_focusStepper.Value))
            {
                // Scheduled through SetWhenAvailable like focal power. The state write for this
                // value happens only in FocusStepperFocusLost and FocusStepperState, not here.
                SetWhenAvailable(_focusStepper, () =>
                {
                    ViewExecutorModule.ChangeFocusStepperInDeviceAsync(_focusStepper.Value, _isRealTimeInputEnabled, IsValid(nameof(FocusStepperText)));
                });
            }
        }

    }

    public string FocusStepperState
    {
        get { return _focusStepper.Representation; }
        set
        {
            // Pushes the existing stepper value into executor state through the stability check.
            // The assigned text is not read.
            SetPropertyIfStable(_focusStepper, () =>
                                             {
                                                ViewExecutorModule.ChangeFocusStepperInState(_focusStepper.Value);
                                             });
        }
    }

    /// <summary>
    /// Filled only from the model inside the lens-control block of OnViewExecutorChange.
    /// </summary>
    private double _focusStepperMin;

    public double FocusStepperMin
    {
        get { return _focusStepperMin; }
        set { SetProperty(ref _focusStepperMin, value); }
    }

    private double _focusStepperMax;

    public double FocusStepperMax
    {
        get { return _focusStepperMax; }
        set { SetProperty(ref _focusStepperMax, value); }
    }

    //Letztgültiger Wert StepperMotorPositionInUsage
    private FloatDataModel _focusStepperLowerLimit = new FloatDataModel(0.0f);

    /// <summary>
    /// Rule key for the stepper lower limit, and a raw setter without rounding or executor calls.
    /// </summary>
    public string FocusStepperLowerLimitText
    {
        get { return _focusStepperLowerLimit.Representation; }
        set { SetProperty(ref _focusStepperLowerLimit, value); }
    }

    //focusStepperMotorPositionInUsage
    public string FocusStepperLowerLimit
    {
        get { return _focusStepperLowerLimit.Representation; }
        set
        {
            // The lower limit is rounded to two decimals and, if changed and not NaN, scheduled
            // for the device with the real-time flag and its validity.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if(SetProperty(ref _focusStepperLowerLimit, value))
            if (!double.IsNaN(_focusStepperLowerLimit.Value) && !float.IsNaN(_focusStepperLowerLimit.Value))
            {
                SetWhenAvailable(_focusStepperLowerLimit, () =>
                {
                    ViewExecutorModule.ChangeFocusStepperLowerLimitInDeviceAsync(_focusStepperLowerLimit.Value, _isRealTimeInputEnabled, IsValid(nameof(FocusStepperLowerLimitText)));
                });
            }
        }

    }
    public string FocusStepperLowerLimitState
    {
        get { return _focusStepperLowerLimit.Representation; }
        set
        {
            // State write for the lower limit through the stability check, with the same pattern
            // as FocusStepperState.
            SetPropertyIfStable(_focusStepperLowerLimit, () =>
                                             {
                                                ViewExecutorModule.ChangeFocusStepperLowerLimitInState(_focusStepperLowerLimit.Value);
                                             });
        }
    }

    /// <summary>
    /// Display range for the lower limit, refreshed from the model only while lens control is
    /// enabled.
    /// </summary>
    private double _focusStepperLowerLimitMin;

    public double FocusStepperLowerLimitMin
    {
        get { return _focusStepperLowerLimitMin; }
        set { SetProperty(ref _focusStepperLowerLimitMin, value); }
    }

    private double _focusStepperLowerLimitMax;

    public double FocusStepperLowerLimitMax
    {
        get { return _focusStepperLowerLimitMax; }
        set { SetProperty(ref _focusStepperLowerLimitMax, value); }
    }

    //Letztgültiger Wert StepperMotorPositionInUsage
    private FloatDataModel _focusStepperUpperLimit = new FloatDataModel(0.0f);

    /// <summary>
    /// Rule key for the stepper upper limit, with a raw setter.
    /// </summary>
    public string FocusStepperUpperLimitText
    {
        get { return _focusStepperUpperLimit.Representation; }
        set { SetProperty(ref _focusStepperUpperLimit, value); }
    }

    //focusStepperMotorPositionInUsage
    public string FocusStepperUpperLimit
    {
        get { return _focusStepperUpperLimit.Representation; }
        set
        {
            // Same rounding, change and NaN gates as the lower limit, then the device write for
            // the upper limit.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if(SetProperty(ref _focusStepperUpperLimit, value))
            if (!double.IsNaN(_focusStepperUpperLimit.Value) && !float.IsNaN(_focusStepperUpperLimit.Value))
            {
                SetWhenAvailable(_focusStepperUpperLimit, () =>
                {
                    ViewExecutorModule.ChangeFocusStepperUpperLimitInDeviceAsync(_focusStepperUpperLimit.Value, _isRealTimeInputEnabled, IsValid(nameof(FocusStepperUpperLimitText)));

                });
            }
        }

    }
    public string FocusStepperUpperLimitState
    {
        get { return _focusStepperUpperLimit.Representation; }
        set
        {
            // State write for the upper limit through the stability check.
            SetPropertyIfStable(_focusStepperUpperLimit, () =>
                                             {
                                                ViewExecutorModule.ChangeFocusStepperUpperLimitInState(_focusStepperUpperLimit.Value);
                                             });
        }
    }

    private double _focusStepperUpperLimitMin;

    public double FocusStepperUpperLimitMin
    {
        get { return _focusStepperUpperLimitMin; }
        set { SetProperty(ref _focusStepperUpperLimitMin, value); }
    }

    private double _focusStepperUpperLimitMax;

    public double FocusStepperUpperLimitMax
    {
        get { return _focusStepperUpperLimitMax; }
        set { SetProperty(ref _focusStepperUpperLimitMax, value); }
    }

    /// <summary>
    /// List bound to a selector. OnViewExecutorChange compares it by reference, so a new list
    /// instance from the model replaces it even when the entries are equal.
    /// </summary>
    private List<string> _configDataOptions;

    public List<string> ConfigDataOptions
    {
        get { return _configDataOptions; }
        set { SetProperty(ref _configDataOptions, value); }
    }

    private string _selectedConfigDataOption;
    /// <summary>
    /// A selection change writes into executor state and also goes straight to the device with the
    /// real-time flag. There is no validity flag here, since the choice comes from the option list.
    /// </summary>
    public string SelectedConfigDataOption
    {
        get { return _selectedConfigDataOption; }
        set 
        { 
            SetProperty(ref _selectedConfigDataOption, value);
            ViewExecutorModule.SetSelectedConfigDataOptionInState(_selectedConfigDataOption);
            ViewExecutorModule.SetSelectedConfigDataOptionInDevice(_selectedConfigDataOption, _isRealTimeInputEnabled);
        }
    }

    /// <summary>
    /// Read-only display values filled from the model while OE lens control is allowed. Their
    /// setters make no executor calls.
    /// </summary>
    private string _lensSerialNumber;
    public string LensSerialNumber
    {
        get { return _lensSerialNumber; }
        set { SetProperty(ref _lensSerialNumber, value); }
    }

    private float _lensTemperature;
    public float LensTemperature
    {
        get { return _lensTemperature; }
        set { SetProperty(ref _lensTemperature, value); }
    }

    /// <summary>
    /// The resulting power and current are mirrored from the model only and are never sent back.
    /// </summary>
    private float _resultingPower;
    public float ResultingPower
    {
        get { return _resultingPower; }
        set { SetProperty(ref _resultingPower, value); }
    }

    private float _resultingCurrent;
    public float ResultingCurrent
    {
        get { return _resultingCurrent; }
        set { SetProperty(ref _resultingCurrent, value); }
    }

    /// <summary>
    /// Mode flags are set by the SelectedLensModeOption setter and may be overwritten again from
    /// the model. The boundary methods use them to decide which current or power rules to load.
    /// </summary>
    private bool _isPowerLensModeSelected;
    public bool IsPowerLensModeSelected
    {
        get { return _isPowerLensModeSelected; }
        set { SetProperty(ref _isPowerLensModeSelected, value); }
    }

    private bool _isCurrentLensModeSelected;
    public bool IsCurrentLensModeSelected
    {
        get { return _isCurrentLensModeSelected; }
        set { SetProperty(ref _isCurrentLensModeSelected, value); }
    }

    /// <summary>
    /// Options for the lens mode selector, replaced from the model by list reference.
    /// </summary>
    private List<string> _lensModeOptions;

    public List<string> LensModeOptions
    {
       get { return _lensModeOptions; }
       set { SetProperty(ref _lensModeOptions, value); }
    }

    private string _selectedLensModeOption;
    /// <summary>
    /// Chooses between current and power mode. Only the exact text "CurrentMode" selects current
    /// mode, and any other value, including null, selects power mode. For example "PowerMode" sets
    /// IsPowerLensModeSelected to true and IsCurrentLensModeSelected to false.
    /// </summary>
    public string SelectedLensModeOption
    {
        get { return _selectedLensModeOption; }
        set
        {
            SetProperty(ref _selectedLensModeOption, value);
            // The selection goes to executor state before the mode flags change, so the executor's
            // own mode checks below already see the new choice.
            ViewExecutorModule.SetSelectedLensModeOptionInState(_selectedLensModeOption);

            if (_selectedLensModeOption == "CurrentMode")
            {
                IsCurrentLensModeSelected = true;
                IsPowerLensModeSelected = false;
                // The lens current range is only reloaded when OE lens control is enabled and the
                // executor agrees that current mode is selected. The task is not awaited.
                if (IsOeLensControlEnabled && ViewExecutorModule.IsCurrentLensModeSelected())
                {
                   GetLensCurrentBoundaries();
                }
            }
            else
            {
                IsCurrentLensModeSelected = false;
                IsPowerLensModeSelected = true;
                // The power branch applies the same double check before reloading the lens power
                // range.
                if (IsOeLensControlEnabled && ViewExecutorModule.IsPowerLensModeSelected())
                {
                   GetLensPowerBoundaries();
                }
            }
        }
    }

    /// <summary>
    /// Maximum positive and negative currents are plain values with no rounding and no executor
    /// writes. Their ranges are registered only in current mode.
    /// </summary>
    private FloatDataModel _maxPositiveCurrent = new FloatDataModel(0.0f);
    public string MaxPositiveCurrentText
    {
        get { return _maxPositiveCurrent.Representation; }
        set { SetProperty(ref _maxPositiveCurrent, value); }
    }

    private FloatDataModel _maxNegativeCurrent = new FloatDataModel(0.0f);
    public string MaxNegativeCurrentText
    {
        get { return _maxNegativeCurrent.Representation; }
        set { SetProperty(ref _maxNegativeCurrent, value); }
    }

    /// <summary>
    /// Lens current and lens power each use one model, shared by their Text, plain and State
    /// properties.
    /// </summary>
    private FloatDataModel _lensCurrent = new FloatDataModel(0.0f);
    public string LensCurrentText
    {
        get { return _lensCurrent.Representation; }
        set { SetProperty(ref _lensCurrent, value); }
    }

    private FloatDataModel _lensPower = new FloatDataModel(0.0f);
    public string LensPowerText
    {
        get { return _lensPower.Representation; }
        set { SetProperty(ref _lensPower, value); }
    }

    public string LensPower
    {
        get { return _lensPower.Representation; }
        set
        {
            // Rounded to two decimals, then checked for change and NaN, following the same pattern
            // as the other numeric setters.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if (SetProperty(ref _lensPower, value))
            {
                if (!double.IsNaN(_lensPower.Value) && !float.IsNaN(_lensPower.Value))
                {
                    SetWhenAvailable(_lensPower, () =>
                    {
                        ViewExecutorModule.ChangeLensPowerInDeviceAsync(_lensPower.Value, _isRealTimeInputEnabled, IsValid(nameof(LensPowerText)));
                    });

                    // Unlike FocalPower or FocusStepper, this setter also writes the value into
                    // executor state right after scheduling the device write. Typing a lens power
                    // therefore updates state without waiting for focus loss.
                    ViewExecutorModule.ChangeLensPowerInState(_lensPower.Value);
                }
            }
        }
    }

    public string LensPowerState
    {
        get { return _lensPower.Representation; }
        set
        {
            // State write through the stability check, so ChangeLensPowerInState can be reached
            // from three places: this setter, LensPower and LensPowerFocusLost.
            SetPropertyIfStable(_lensPower, () =>
                                             {
                                                ViewExecutorModule.ChangeLensPowerInState(_lensPower.Value);
                                             });
        }
    }

    /// <summary>
    /// Display range for lens power, taken from the model while OE lens control is allowed.
    /// </summary>
    private double _lensPowerMin;
    public double LensPowerMin
    {
        get { return _lensPowerMin; }
        set { SetProperty(ref _lensPowerMin, value); }
    }

    private double _lensPowerMax;
    public double LensPowerMax
    {
        get { return _lensPowerMax; }
        set { SetProperty(ref _lensPowerMax, value); }
    }

    public string LensCurrent
    {
        get { return _lensCurrent.Representation; }
        set
        {
            // Rounds, for example "0.125" parses and is rounded to two decimals before the change
            // check, and a NaN value skips both executor calls.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if (SetProperty(ref _lensCurrent, value))
            {
                if (!double.IsNaN(_lensCurrent.Value) && !float.IsNaN(_lensCurrent.Value))
                {
                    SetWhenAvailable(_lensCurrent, () =>
                    {
                        ViewExecutorModule.ChangeLensCurrentInDeviceAsync(_lensCurrent.Value, _isRealTimeInputEnabled, IsValid(nameof(LensCurrentText)));
                    });

                    // Like LensPower, the current is written into state directly after scheduling
                    // the device write.
                    ViewExecutorModule.ChangeLensCurrentInState(_lensCurrent.Value);
                }
            }
        }
    }

    public string LensCurrentState
    {
        get { return _lensCurrent.Representation; }
        set
        {
            // State write through the stability check for the lens current.
            SetPropertyIfStable(_lensCurrent, () =>
                                             {
                                                ViewExecutorModule.ChangeLensCurrentInState(_lensCurrent.Value);
                                             });
        }
    }

    private double _lensCurrentMin;
    public double LensCurrentMin
    {
        get { return _lensCurrentMin; }
        set { SetProperty(ref _lensCurrentMin, value); }
    }

    private double _lensCurrentMax;
    public double LensCurrentMax
    {
        get { return _lensCurrentMax; }
        set { SetProperty(ref _lensCurrentMax, value); }
    }

    //Letztgültiger Wert MaxPositiveCurrent
    public string MaxPositiveCurrent
    {
        // MaxPositiveCurrent, its State and its Text variant all assign the same model directly.
        // None of them rounds or calls the executor, so these values only change through the
        // model.
        get { return _maxPositiveCurrent.Representation; }
        set { SetProperty(ref _maxPositiveCurrent, value); }
    }

    public string MaxPositiveCurrentState
    {
        get { return _maxPositiveCurrent.Representation; }
        set { SetProperty(ref _maxPositiveCurrent, value); }
    }

    private double _maxPositiveCurrentMin;
    public double MaxPositiveCurrentMin
    {
        get { return _maxPositiveCurrentMin; }
        set { SetProperty(ref _maxPositiveCurrentMin, value); }
    }

    private double _maxPositiveCurrentMax;
    public double MaxPositiveCurrentMax
    {
        get { return _maxPositiveCurrentMax; }
        set { SetProperty(ref _maxPositiveCurrentMax, value); }
    }

    //Letztgültiger Wert MaxNegativeCurrent
    public string MaxNegativeCurrent
    {
        // The same plain handling applies to the maximum negative current.
        get { return _maxNegativeCurrent.Representation; }
        set { SetProperty(ref _maxNegativeCurrent, value); }
    }

    public string MaxNegativeCurrentState
    {
        get { return _maxNegativeCurrent.Representation; }
        set { SetProperty(ref _maxNegativeCurrent, value); }
    }

    private double _maxNegativeCurrentMin;
    public double MaxNegativeCurrentMin
    {
        get { return _maxNegativeCurrentMin; }
        set { SetProperty(ref _maxNegativeCurrentMin, value); }
    }

    private double _maxNegativeCurrentMax;
    public double MaxNegativeCurrentMax
    {
        get { return _maxNegativeCurrentMax; }
        set { SetProperty(ref _maxNegativeCurrentMax, value); }
    }

    /// <summary>
    /// OE autofocus switch. It is mirrored into state and runs UpdateOeSliders, so switching it on
    /// while OE lens control is enabled starts a ReadValues that also loads the AOI, frame-count
    /// and sweep ranges.
    /// </summary>
    private bool _isOeAutofocusEnabled;
    public bool IsOeAutofocusEnabled
    {
        get { return _isOeAutofocusEnabled; }
        set
        {
            SetProperty(ref _isOeAutofocusEnabled, value);
            ViewExecutorModule.SetOeAutofocusEnabledInState(_isOeAutofocusEnabled);
            UpdateOeSliders();
        }
    }

    private List<string> _aoiSizeOptions;
    public List<string> AOISizeOptions
    {
        get { return _aoiSizeOptions; }
        set { SetProperty(ref _aoiSizeOptions, value); }
    }

    private string _selectedAoiSizeOption;
    /// <summary>
    /// Like the config option, the AOI size choice goes into state and straight to the device with
    /// the real-time flag.
    /// </summary>
    public string SelectedAOISizeOption
    {
        get { return _selectedAoiSizeOption; }
        set
        {
            SetProperty(ref _selectedAoiSizeOption, value);
            ViewExecutorModule.SetSelectedAOISizeOptionInState(_selectedAoiSizeOption);
            ViewExecutorModule.SetSelectedAOISizeOptionInDevice(_selectedAoiSizeOption, _isRealTimeInputEnabled);
        }
    }

    //Letztgültiger Wert AOIOffsetX
    private FloatDataModel _aoiOffsetX = new FloatDataModel(0.0f);
    public string AOIOffsetX
    {
        get { return _aoiOffsetX.Representation; }
        set
        {
            // AOI offsets are rounded to two decimals like the other values. For example
            // "12.345678" becomes "12.35" before the change check.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if (SetProperty(ref _aoiOffsetX, value))
            {
                if (!double.IsNaN(_aoiOffsetX.Value) && !float.IsNaN(_aoiOffsetX.Value))
                {
                    // Only the device write is scheduled here. The state write for the offset
                    // happens in AOIOffsetXFocusLost.
                    SetWhenAvailable(_aoiOffsetX, () =>
                    {
                        ViewExecutorModule.ChangeAoiOffsetXInDeviceAsync(_aoiOffsetX.Value, _isRealTimeInputEnabled, IsValid(nameof(AOIOffsetXText)));
                    });
                }
            }
        }

    }
    /// <summary>
    /// Rule key for the X offset, and a raw setter.
    /// </summary>
    public string AOIOffsetXText
    {
        get { return _aoiOffsetX.Representation; }
        set { SetProperty(ref _aoiOffsetX, value); }
    }

    /// <summary>
    /// Display range from the model, kept apart from the rule range that GetAOIOffsetXBoundaries
    /// reads.
    /// </summary>
    private double _aoiOffsetXMin;
    public double AOIOffsetXMin
    {
        get { return _aoiOffsetXMin; }
        set { SetProperty(ref _aoiOffsetXMin, value); }
    }

    private double _aoiOffsetXMax;
    public double AOIOffsetXMax
    {
        get { return _aoiOffsetXMax; }
        set { SetProperty(ref _aoiOffsetXMax, value); }
    }

    //Letztgültiger Wert AOIOffsetY
    private FloatDataModel _aoiOffsetY = new FloatDataModel(0.0f);

    public string AOIOffsetY
    {
        get { return _aoiOffsetY.Representation; }
        set
        {
            // The Y offset follows the X offset: rounding, change and NaN gates, then a scheduled
            // device write only.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if (SetProperty(ref _aoiOffsetY, value))
            {
                if (!double.IsNaN(_aoiOffsetY.Value) && !float.IsNaN(_aoiOffsetY.Value))
                {
                    SetWhenAvailable(_aoiOffsetY, () =>
                    {
                        ViewExecutorModule.ChangeAoiOffsetYInDeviceAsync(_aoiOffsetY.Value, _isRealTimeInputEnabled, IsValid(nameof(AOIOffsetYText)));
                    });
                }
            }
        }
    }

    /// <summary>
    /// Rule key for the Y offset.
    /// </summary>
    public string AOIOffsetYText
    {
        get { return _aoiOffsetY.Representation; }
        set { SetProperty(ref _aoiOffsetY, value); }
    }

    private double _aoiOffsetYMin;
    public double AOIOffsetYMin
    {
        get { return _aoiOffsetYMin; }
        set { SetProperty(ref _aoiOffsetYMin, value); }
    }

    private double _aoiOffsetYMax;
    public double AOIOffsetYMax
    {
        get { return _aoiOffsetYMax; }
        set { SetProperty(ref _aoiOffsetYMax, value); }
    }

    //Letztgültiger Wert StartPower
    private FloatDataModel _startPower = new FloatDataModel(0.0f);

    public string StartPower
    {
        get { return _startPower.Representation; }
        set
        {
            // Start power of the sweep, handled like the other scheduled device writes. Its rule
            // exists only while power mode and real-time input were both active when the range was
            // read.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if (SetProperty(ref _startPower, value))
            {
                if (!double.IsNaN(_startPower.Value) && !float.IsNaN(_startPower.Value))
                {
                    SetWhenAvailable(_startPower, () =>
                    {
                        ViewExecutorModule.ChangeStartPowerInDeviceAsync(_startPower.Value, _isRealTimeInputEnabled, IsValid(nameof(StartPowerText)));
                    });
                }
            }
        }
    }

    public string StartPowerState
    {
        get { return _startPower.Representation; }
        set
        {
            // State write for start power through the stability check.
            SetPropertyIfStable(_startPower, () =>
                                             {
                                                ViewExecutorModule.ChangeStartPowerInState(_startPower.Value);
                                             });
        }
    }

    /// <summary>
    /// Rule key for the start power range.
    /// </summary>
    public string StartPowerText
    {
        get { return _startPower.Representation; }
        set { SetProperty(ref _startPower, value); }
    }

    /// <summary>
    /// Display limits for start power, refreshed from the model while OE lens control is allowed.
    /// </summary>
    private double _startPowerMinimum;
    public double StartPowerMinimum
    {
        get { return _startPowerMinimum; }
        set { SetProperty(ref _startPowerMinimum, value); }
    }

    private double _startPowerMaximum;
    public double StartPowerMaximum
    {
        get { return _startPowerMaximum; }
        set { SetProperty(ref _startPowerMaximum, value); }
    }

    //Letztgültiger Wert StopPower
    private FloatDataModel _stopPower = new FloatDataModel(0.0f);

    public string StopPower
    {
        get { return _stopPower.Representation; }
        set
        {
            // Stop power follows the same rounding and scheduling as start power.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if (SetProperty(ref _stopPower, value))
            {
                if (!double.IsNaN(_stopPower.Value) && !float.IsNaN(_stopPower.Value))
                {
                    SetWhenAvailable(_stopPower, () =>
                    {
                        ViewExecutorModule.ChangeStopPowerInDeviceAsync(_stopPower.Value, _isRealTimeInputEnabled, IsValid(nameof(StopPowerText)));
                    });
                }
            }
        }
    }

    public string StopPowerState
    {
        get { return _stopPower.Representation; }
        set
        {
            // State write for stop power through the stability check.
            SetPropertyIfStable(_stopPower, () =>
                                             {
                                                ViewExecutorModule.ChangeStopPowerInState(_stopPower.Value);
                                             });
        }
    }

    public string StopPowerText
    {
        get { return _stopPower.Representation; }
        set { SetProperty(ref _stopPower, value); }
    }

    private double _stopPowerMinimum;
    public double StopPowerMinimum
    {
        get { return _stopPowerMinimum; }
        set { SetProperty(ref _stopPowerMinimum, value); }
    }

    private double _stopPowerMaximum;
    public double StopPowerMaximum
    {
        get { return _stopPowerMaximum; }
        set { SetProperty(ref _stopPowerMaximum, value); }
    }

    //Letztgültiger Wert StartCurrent
    private FloatDataModel _startCurrent = new FloatDataModel(0.0f);

    public string StartCurrent
    {
        get { return _startCurrent.Representation; }
        set
        {
            // Start current of the sweep, rounded and scheduled like start power. Its rule depends
            // on current mode and real-time input.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if (SetProperty(ref _startCurrent, value))
            {
                if (!double.IsNaN(_startCurrent.Value) && !float.IsNaN(_startCurrent.Value))
                {
                    SetWhenAvailable(_startCurrent, () =>
                    {
                        ViewExecutorModule.ChangeStartCurrentInDeviceAsync(_startCurrent.Value, _isRealTimeInputEnabled, IsValid(nameof(StartCurrentText)));
                    });
                }
            }
        }
    }

    public string StartCurrentState
    {
        get { return _startCurrent.Representation; }
        set
        {
            // State write for start current through the stability check.
            SetPropertyIfStable(_startCurrent, () =>
                                             {
                                                ViewExecutorModule.ChangeStartCurrentInState(_startCurrent.Value);
                                             });
        }
    }

    public string StartCurrentText
    {
        get { return _startCurrent.Representation; }
        set { SetProperty(ref _startCurrent, value); }
    }

    private double _startCurrentMinimum;
    public double StartCurrentMinimum
    {
        get { return _startCurrentMinimum; }
        set { SetProperty(ref _startCurrentMinimum, value); }
    }

    private double _startCurrentMaximum;
    public double StartCurrentMaximum
    {
        get { return _startCurrentMaximum; }
        set { SetProperty(ref _startCurrentMaximum, value); }
    }

    //Letztgültiger Wert StopCurrent
    private FloatDataModel _stopCurrent = new FloatDataModel(0.0f);

    public string StopCurrent
    {
        get { return _stopCurrent.Representation; }
        set
        {
            // Stop current, with the same handling as start current.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if (SetProperty(ref _stopCurrent, value))
            {
                if (!double.IsNaN(_stopCurrent.Value) && !float.IsNaN(_stopCurrent.Value))
                {
                    SetWhenAvailable(_stopCurrent, () =>
                    {
                        ViewExecutorModule.ChangeStopCurrentInDeviceAsync(_stopCurrent.Value, _isRealTimeInputEnabled, IsValid(nameof(StopCurrentText)));
                    });
                }
            }
        }
    }

    public string StopCurrentState
    {
        get { return _stopCurrent.Representation; }
        set
        {
            // State write for stop current through the stability check.
            SetPropertyIfStable(_stopCurrent, () =>
                                             {
                                                ViewExecutorModule.ChangeStopCurrentInState(_stopCurrent.Value);
                                             });
        }
    }

    public string StopCurrentText
    {
        get { return _stopCurrent.Representation; }
        set { SetProperty(ref _stopCurrent, value); }
    }

    private double _stopCurrentMinimum;
    public double StopCurrentMinimum
    {
        get { return _stopCurrentMinimum; }
        set { SetProperty(ref _stopCurrentMinimum, value); }
    }

    private double _stopCurrentMaximum;
    public double StopCurrentMaximum
    {
        get { return _stopCurrentMaximum; }
        set { SetProperty(ref _stopCurrentMaximum, value); }
    }

    //Letztgültiger Wert AutofocusFrameCount
    private FloatDataModel _autofocusFrameCount = new FloatDataModel(0.0f);

    public string AutofocusFrameCount
    {
        get { return _autofocusFrameCount.Representation; }
        set
        {
            // The frame count also goes through two-decimal rounding. For example "7.456" is
            // stored as "7.46" before the change and NaN checks.
            if (double.TryParse(value, out var result))
            {
                value = Math.Round(result, 2).ToString(CultureInfo.CurrentCulture);
            }

            if (SetProperty(ref _autofocusFrameCount, value))
            {
                if (!double.IsNaN(_autofocusFrameCount.Value) && !float.IsNaN(_autofocusFrameCount.Value))
                {
                    SetWhenAvailable(_autofocusFrameCount, () =>
                    {
                        ViewExecutorModule.ChangeAutofocusFrameCountInDeviceAsync(_autofocusFrameCount.Value, _isRealTimeInputEnabled, IsValid(nameof(AutofocusFrameCountText)));
                    });
                }
            }
        }
    }

    /// <summary>
    /// Rule key for the frame-count range.
    /// </summary>
    public string AutofocusFrameCountText
    {
        get { return _autofocusFrameCount.Representation; }
        set { SetProperty(ref _autofocusFrameCount, value); }
    }

    private double _autofocusFrameCountMin;
    public double AutofocusFrameCountMin
    {
        get { return _autofocusFrameCountMin; }
        set { SetProperty(ref _autofocusFrameCountMin, value); }
    }

    private double _autofocusFrameCountMax;
    public double AutofocusFrameCountMax
    {
        get { return _autofocusFrameCountMax; }
        set { SetProperty(ref _autofocusFrameCountMax, value); }
    }
      public string? _oeAutofocusStatus;
      /// <summary>
      /// Autofocus status text, filled from the model only and never sent to the executor.
      /// </summary>
      public string? OeAutofocusStatus
      {
         get { return _oeAutofocusStatus; }
         set
         {
            SetProperty(ref _oeAutofocusStatus, value);
         }
      }

   /// <summary>
   /// Runs after registration. It asks the executor which OE features exist, then starts ReadValues
   /// without awaiting it.
   /// </summary>
   public override void PostRegistration()
   {
        IsOeAutoFocusAllowed = ViewExecutorModule.IsOeAutofocusPresent();
        IsOeLensControlAllowed = ViewExecutorModule.IsOeLensControlPresent();
        // ReadValues uses the lens mode and OE autofocus flags as they stand at this point. Any
        // ranges skipped here are loaded later by the switch setters or the lens-mode setter.
        ReadValues();

    }

    /// <summary>
    /// Loads validation ranges in parallel and then requests device values. The base list always
    /// runs. The OE autofocus list is added only while IsOeAutofocusEnabled is true, and its sweep
    /// methods then still check the lens mode and real-time input themselves.
    /// </summary>
    private async Task ReadValues()
    {
        // Each async method starts running as soon as it is called while this list is built, so
        // the reads overlap. The list only collects the tasks for awaiting.
        List<Task> readTasks = new List<Task>()
        {
            this.GetFocusStepperBoundaries(),
            this.GetFocusStepperLowerLimitBoundaries(),
            this.GetFocusStepperUpperLimitBoundaries(),
            this.GetFocalPowerBoundaries(),
            this.GetMaxPositiveCurrentBoundaries(),
            this.GetMaxNegativeCurrentBoundaries(),
            this.GetLensCurrentBoundaries(),
            this.GetLensPowerBoundaries()
        };
        if (IsOeAutofocusEnabled)
        {
            readTasks.AddRange(new List<Task>()
            {
                this.GetAOIOffsetXBoundaries(),
                this.GetAOIOffsetYBoundaries(),
                this.GetAutofocusFrameCountBoundaries(),
                this.GetStartPowerBoundaries(),
                this.GetStopPowerBoundaries(),
                this.GetStartCurrentBoundaries(),
                this.GetStopCurrentBoundaries()
            });
        }
        // If any read throws, WhenAll rethrows and GetValuesFromDevice is not reached.
        await Task.WhenAll(readTasks);

        // The device values are requested only after every rule is registered, so the values
        // returned through OnViewExecutorChange are checked against the loaded ranges.
        ViewExecutorModule.GetValuesFromDevice();
    }

      /// <summary>
      /// Loads the focal power range when the executor reports focal power present. Min and max are
      /// read one after the other, then registered as a rule under FocalPowerText that reads
      /// _focalPower.Value.
      /// </summary>
      private async Task GetFocalPowerBoundaries()
      {
            if (ViewExecutorModule.IsFocalPowerPresent())
            {
                double focalPowerMin = await ViewExecutorModule.GetFocalPowerMin();
                double focalPowerMax = await ViewExecutorModule.GetFocalPowerMax();
                // The selector lambda receives the view model and reads the live backing model, so
                // later checks use whatever value the field holds at that time.
                Rules.AddRange(nameof(FocalPowerText), Localization.LensControl_Validation_FocalPower, focalPowerMin, focalPowerMax, x => x._focalPower.Value);

                // The connection and status requests are attached to this method, so they run only
                // when focal power is present.
                await ViewExecutorModule.GetLensConnection();
                await ViewExecutorModule.GetLensStatus();
            }
      }
      /// <summary>
      /// The stepper range is gated on the executor's autofocus presence, not on
      /// IsAutoFocusAllowed.
      /// </summary>
      private async Task GetFocusStepperBoundaries()
    {
            if (ViewExecutorModule.IsAutoFocusPresent())
            {
                double focusStepperMin = await ViewExecutorModule.GetFocusStepperMin();
                double focusStepperMax = await ViewExecutorModule.GetFocusStepperMax();
                Rules.AddRange(nameof(FocusStepperText), Localization.LensControl_Validation_FocusStepper, focusStepperMin, focusStepperMax, x => x._focusStepper.Value);
            }
    }

    /// <summary>
    /// The lower-limit range uses the same autofocus presence gate and the same min-then-max
    /// sequence.
    /// </summary>
    private async Task GetFocusStepperLowerLimitBoundaries()
    {
            if (ViewExecutorModule.IsAutoFocusPresent())
            {
                double focusStepperLowerLimitMin = await ViewExecutorModule.GetFocusStepperLowerLimitMin();
                double focusStepperLowerLimitMax = await ViewExecutorModule.GetFocusStepperLowerLimitMax();
                Rules.AddRange(nameof(FocusStepperLowerLimitText), Localization.LensControl_Validation_FocusStepperLowerLimit, focusStepperLowerLimitMin, focusStepperLowerLimitMax, x => x._focusStepperLowerLimit.Value);
            }
    }

    /// <summary>
    /// The upper-limit range works the same way as the lower limit.
    /// </summary>
    private async Task GetFocusStepperUpperLimitBoundaries()
    {
            if (ViewExecutorModule.IsAutoFocusPresent())
            {
                double focusStepperUpperLimitMin = await ViewExecutorModule.GetFocusStepperUpperLimitMin();
                double focusStepperUpperLimitMax = await ViewExecutorModule.GetFocusStepperUpperLimitMax();
                Rules.AddRange(nameof(FocusStepperUpperLimitText), Localization.LensControl_Validation_FocusStepperUpperLimit, focusStepperUpperLimitMin, focusStepperUpperLimitMax, x => x._focusStepperUpperLimit.Value);
            }
    }
    /// <summary>
    /// The maximum positive current range loads only while current mode is selected, read from the
    /// flag at call time.
    /// </summary>
    private async Task GetMaxPositiveCurrentBoundaries()
    {
            if (IsCurrentLensModeSelected)
            {
                double maxPositiveCurrentMin = await ViewExecutorModule.GetMaxPositiveCurrentMin();
                double maxPositiveCurrentMax = await ViewExecutorModule.GetMaxPositiveCurrentMax();
                Rules.AddRange(nameof(MaxPositiveCurrentText), Localization.LensControl_JalvinixEngineering_MaxPositiveCurrent, maxPositiveCurrentMin, maxPositiveCurrentMax, x => x._maxPositiveCurrent.Value);
            }
    }
    /// <summary>
    /// The maximum negative current range uses the same current-mode gate.
    /// </summary>
    private async Task GetMaxNegativeCurrentBoundaries()
    {
            if (IsCurrentLensModeSelected)
            {
                double maxNegativeCurrentMin = await ViewExecutorModule.GetMaxNegativeCurrentMin();
                double maxNegativeCurrentMax = await ViewExecutorModule.GetMaxNegativeCurrentMax();
                Rules.AddRange(nameof(MaxNegativeCurrentText), Localization.LensControl_JalvinixEngineering_MaxNegativeCurrent, maxNegativeCurrentMin, maxNegativeCurrentMax, x => x._maxNegativeCurrent.Value);
            }
    }

    /// <summary>
    /// The lens current range loads only in current mode. SelectedLensModeOption also calls this
    /// when switching to current mode.
    /// </summary>
    private async Task GetLensCurrentBoundaries()
    {
            if (IsCurrentLensModeSelected)
            {
                double lensCurrentMin = await ViewExecutorModule.GetLensCurrentMin();
                double lensCurrentMax = await ViewExecutorModule.GetLensCurrentMax();
                Rules.AddRange(nameof(LensCurrentText), Localization.LensControl_JalvinixEngineering_LensCurrent, lensCurrentMin, lensCurrentMax, x => x._lensCurrent.Value);
            }
    }

    /// <summary>
    /// The lens power range loads only in power mode and is the counterpart of
    /// GetLensCurrentBoundaries.
    /// </summary>
    private async Task GetLensPowerBoundaries()
    {

            if (IsPowerLensModeSelected)
            {
                double lensPowerMin = await ViewExecutorModule.GetLensPowerMin();
                double lensPowerMax = await ViewExecutorModule.GetLensPowerMax();
                Rules.AddRange(nameof(LensPowerText), Localization.LensControl_JalvinixEngineering_LensPower, lensPowerMin, lensPowerMax, x => x._lensPower.Value);
            }
    }

    /// <summary>
    /// The AOI and frame-count ranges have no gate of their own. ReadValues calls them only while
    /// OE autofocus is enabled.
    /// </summary>
    private async Task GetAOIOffsetXBoundaries()
    {
            double aoiOffsetXMin = await ViewExecutorModule.GetAOIOffsetXMin();
            double aoiOffsetXMax = await ViewExecutorModule.GetAOIOffsetXMax();
            Rules.AddRange(nameof(AOIOffsetXText), Localization.LensControl_JalvinixEngineering_AOIOffsetX, aoiOffsetXMin, aoiOffsetXMax, x => x._aoiOffsetX.Value);
    }
    private async Task GetAOIOffsetYBoundaries()
    {
            double aoiOffsetYMin = await ViewExecutorModule.GetAOIOffsetYMin();
            double aoiOffsetYMax = await ViewExecutorModule.GetAOIOffsetYMax();
            Rules.AddRange(nameof(AOIOffsetYText), Localization.LensControl_JalvinixEngineering_AOIOffsetY, aoiOffsetYMin, aoiOffsetYMax, x => x._aoiOffsetY.Value);
    }

    /// <summary>
    /// Registers the frame-count range under AutofocusFrameCountText.
    /// </summary>
    private async Task GetAutofocusFrameCountBoundaries()
    {
            double autofocusFrameCountMin = await ViewExecutorModule.GetAutofocusFrameCountMin();
            double autofocusFrameCountMax = await ViewExecutorModule.GetAutofocusFrameCountMax();
            Rules.AddRange(nameof(AutofocusFrameCountText), Localization.LensControl_JalvinixEngineering_AutofocusFrameCount, autofocusFrameCountMin, autofocusFrameCountMax, x => x._autofocusFrameCount.Value);
    }

    /// <summary>
    /// Sweep current ranges need current mode to read the limits at all, and real-time input to
    /// register them. With real-time input off, the min and max are read and then dropped.
    /// </summary>
    private async Task GetStartCurrentBoundaries()
    {

            if (IsCurrentLensModeSelected)
            {
                double startCurrentMin = await ViewExecutorModule.GetStartCurrentMin();
                double startCurrentMax = await ViewExecutorModule.GetStartCurrentMax();
                // The flag is checked after both awaits, so a switch of real-time input during the
                // reads decides whether the rule is added.
                if (IsRealTimeInputEnabled)
                {
                   Rules.AddRange(nameof(StartCurrentText), Localization.LensControl_JalvinixEngineering_StartCurrent, startCurrentMin, startCurrentMax, x => x._startCurrent.Value);
                }
            }
    }

    /// <summary>
    /// Stop current uses the same two gates as start current.
    /// </summary>
    private async Task GetStopCurrentBoundaries()
    {

            if (IsCurrentLensModeSelected)
            {
                double stopCurrentMin = await ViewExecutorModule.GetStopCurrentMin();
                double stopCurrentMax = await ViewExecutorModule.GetStopCurrentMax();
                if (IsRealTimeInputEnabled)
                {
                   Rules.AddRange(nameof(StopCurrentText), Localization.LensControl_JalvinixEngineering_StopCurrent, stopCurrentMin, stopCurrentMax, x => x._stopCurrent.Value);
                }
            }
    }
    /// <summary>
    /// Power sweep ranges need power mode to read the limits and real-time input to register the
    /// rule.
    /// </summary>
    private async Task GetStartPowerBoundaries()
    {
            if (IsPowerLensModeSelected)
            {
                double startPowerMin = await ViewExecutorModule.GetStartPowerMin();
                double startPowerMax = await ViewExecutorModule.GetStartPowerMax();
                if (IsRealTimeInputEnabled)
                {
                    Rules.AddRange(nameof(StartPowerText), Localization.LensControl_JalvinixEngineering_StartPower, startPowerMin, startPowerMax, x => x._startPower.Value);
                }
            }
    }
    /// <summary>
    /// Stop power mirrors start power.
    /// </summary>
    private async Task GetStopPowerBoundaries()
    {
            if (IsPowerLensModeSelected)
            {
                double stopPowerMin = await ViewExecutorModule.GetStopPowerMin();
                double stopPowerMax = await ViewExecutorModule.GetStopPowerMax();
                if (IsRealTimeInputEnabled)
                {
                    Rules.AddRange(nameof(StopPowerText), Localization.LensControl_JalvinixEngineering_StopPower, stopPowerMin, stopPowerMax, x => x._stopPower.Value);
                }
            }
    }


    /// <summary>
    /// Applies an executor model snapshot. Every property is assigned only when it differs, because
    /// most setters call back into the executor and would echo unchanged values. A null model is
    /// ignored.
    /// </summary>
    public override void OnViewExecutorChange(LensControlWidgetModel model)
   {
      if (model == null)
      {
         return;
      }

      // Assigned first, so every later device write in this update passes the model's real-time
      // flag.
      if (IsRealTimeInputEnabled != model.IsRealTimeInputEnabled)
      {
         IsRealTimeInputEnabled = model.IsRealTimeInputEnabled;
      }
      if (IsFocalPowerAllowed != model.IsFocalPowerAllowed)
      {
         IsFocalPowerAllowed = model.IsFocalPowerAllowed;
      }
      if (IsAutoFocusAllowed != model.IsAutoFocusAllowed)
      {
         IsAutoFocusAllowed = model.IsAutoFocusAllowed;
      }
      if (IsOeLensControlAllowed != model.IsOeLensControlAllowed)
      {
        IsOeLensControlAllowed = model.IsOeLensControlAllowed;
      }

      // The lens control switch is assigned before its block below. Its setter may write "Connect"
      // or "NotConnect" and request values, and the model's own LensConnection then replaces that
      // text.
      if (IsLensControlEnabled != model.IsLensControlEnabled)
      {
         IsLensControlEnabled = model.IsLensControlEnabled;
      }

      // Switching OE lens control here runs UpdateOeSliders. That may reload the lens mode from
      // the executor before the model's SelectedLensModeOption is applied below.
      if (IsOeLensControlEnabled != model.IsOeLensControlEnabled)
      {
         IsOeLensControlEnabled = model.IsOeLensControlEnabled;
      }

      if (IsOeAutoFocusAllowed != model.IsOeAutoFocusAllowed)
      {
        IsOeAutoFocusAllowed = model.IsOeAutoFocusAllowed;
      }

      // Classic lens values are copied only while lens control is enabled, so with it off the
      // display keeps its last values.
      if (IsLensControlEnabled == true)
      {
         
            if (LensConnection != model.LensConnection)
            {
                LensConnection = model.LensConnection;
            }
            if (LensStatus != model.LensStatus)
            {
                LensStatus = model.LensStatus;
            }
            // Float values are compared through LorsaLixConstants with 0.0001 passed as the
            // tolerance argument. The Min and Max values are compared the same way.
            if (LorsaLixConstants.FloatEquals(_focalPower.Value, model.FocalPower, 0.0001) == false)
            {
                // Assigning through FocalPower instead of the field runs the rounding and the
                // SetWhenAvailable device write, so a model update can lead to a device write.
                FocalPower = model.FocalPower.ToString(CultureInfo.CurrentCulture);
            }
            if (LorsaLixConstants.DoubleEquals(FocalPowerMin, model.FocalPowerMin, 0.0001) == false)
            {
                FocalPowerMin = model.FocalPowerMin;
            }
            if (LorsaLixConstants.DoubleEquals(FocalPowerMax, model.FocalPowerMax, 0.0001) == false)
            {
                FocalPowerMax = model.FocalPowerMax;
            }
            if (IsFocusAutoEnabled != model.IsFocusAutoEnabled)
            {
                IsFocusAutoEnabled = model.IsFocusAutoEnabled;
            }
            if (FocusInitialize != model.FocusInitialize)
            {
                FocusInitialize = model.FocusInitialize;
            }
            if (LorsaLixConstants.FloatEquals(_focusStepper.Value, model.FocusStepper, 0.0001) == false)
            {
                FocusStepper = model.FocusStepper.ToString(CultureInfo.CurrentCulture);
            }
            if (LorsaLixConstants.DoubleEquals(FocusStepperMin, model.FocusStepperMin, 0.0001) == false)
            {
                FocusStepperMin = model.FocusStepperMin;
            }
            if (LorsaLixConstants.DoubleEquals(FocusStepperMax, model.FocusStepperMax, 0.0001) == false)
            {
                FocusStepperMax = model.FocusStepperMax;
            }
            if (LorsaLixConstants.FloatEquals(_focusStepperLowerLimit.Value, model.FocusStepperLowerLimit, 0.0001) == false)
            {
                FocusStepperLowerLimit = model.FocusStepperLowerLimit.ToString(CultureInfo.CurrentCulture);
            }
            if (LorsaLixConstants.DoubleEquals(FocusStepperLowerLimitMin, model.FocusStepperLowerLimitMin, 0.0001) == false)
            {
                FocusStepperLowerLimitMin = model.FocusStepperLowerLimitMin;
            }
            if (LorsaLixConstants.DoubleEquals(FocusStepperLowerLimitMax, model.FocusStepperLowerLimitMax, 0.0001) == false)
            {
                FocusStepperLowerLimitMax = model.FocusStepperLowerLimitMax;
            }
            if (LorsaLixConstants.FloatEquals(_focusStepperUpperLimit.Value, model.FocusStepperUpperLimit, 0.0001) == false)
            {
                FocusStepperUpperLimit = model.FocusStepperUpperLimit.ToString(CultureInfo.CurrentCulture);
            }
            if (LorsaLixConstants.DoubleEquals(FocusStepperUpperLimitMin, model.FocusStepperUpperLimitMin, 0.0001) == false)
            {
                FocusStepperUpperLimitMin = model.FocusStepperUpperLimitMin;
            }
            if (LorsaLixConstants.DoubleEquals(FocusStepperUpperLimitMax, model.FocusStepperUpperLimitMax, 0.0001) == false)
            {
                FocusStepperUpperLimitMax = model.FocusStepperUpperLimitMax;
            }

      }

      // The OE block is gated on IsOeLensControlAllowed, not on IsOeLensControlEnabled, so these
      // values update even while OE lens control is switched off.
      if (IsOeLensControlAllowed)
      {
         // Lists are compared by reference, so an equal but new list from the model still replaces
         // the current one.
         if (ConfigDataOptions != model.ConfigDataOptions)
         {
            ConfigDataOptions = model.ConfigDataOptions;
         }
         if (LensSerialNumber != model.LensSerialNumber)
         {
            LensSerialNumber = model.LensSerialNumber;
         }
         if (LensTemperature != model.LensTemperature)
         {
            LensTemperature = model.LensTemperature;
         }
         if (SelectedConfigDataOption != model.SelectedConfigDataOption)
         {
            // This goes through the setter, which also writes the option into state and to the
            // device.
            SelectedConfigDataOption = model.SelectedConfigDataOption;
         }
         if (LensModeOptions != model.LensModeOptions)
         {
            LensModeOptions = model.LensModeOptions;
         }
         if (SelectedLensModeOption != model.SelectedLensModeOption)
         {
            // Running the mode setter sets both mode flags and may reload the current or power
            // range. The model's own flags are applied again a few steps later.
            SelectedLensModeOption = model.SelectedLensModeOption;
         }
         if (LorsaLixConstants.FloatEquals(_maxPositiveCurrent.Value, model.MaxPositiveCurrent, 0.0001) == false)
         {
            MaxPositiveCurrent = model.MaxPositiveCurrent.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(MaxPositiveCurrentMin, model.MaxPositiveCurrentMin, 0.0001) == false)
         {
            MaxPositiveCurrentMin = model.MaxPositiveCurrentMin;
         }
         if (LorsaLixConstants.DoubleEquals(MaxPositiveCurrentMax, model.MaxPositiveCurrentMax, 0.0001) == false)
         {
            MaxPositiveCurrentMax = model.MaxPositiveCurrentMax;
         }
         if (LorsaLixConstants.FloatEquals(_maxNegativeCurrent.Value, model.MaxNegativeCurrent, 0.0001) == false)
         {
            MaxNegativeCurrent = model.MaxNegativeCurrent.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(MaxNegativeCurrentMin, model.MaxNegativeCurrentMin, 0.0001) == false)
         {
            MaxNegativeCurrentMin = model.MaxNegativeCurrentMin;
         }
         if (LorsaLixConstants.DoubleEquals(MaxNegativeCurrentMax, model.MaxNegativeCurrentMax, 0.0001) == false)
         {
            MaxNegativeCurrentMax = model.MaxNegativeCurrentMax;
         }
         if (LorsaLixConstants.FloatEquals(_lensCurrent.Value, model.LensCurrent, 0.0001) == false)
         {
            // Lens current and power go through their setters. That rounds them, schedules the
            // device write and also writes state.
            LensCurrent = model.LensCurrent.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(LensCurrentMin, model.LensCurrentMin, 0.0001) == false)
         {
            LensCurrentMin = model.LensCurrentMin;
         }
         if (LorsaLixConstants.DoubleEquals(LensCurrentMax, model.LensCurrentMax, 0.0001) == false)
         {
            LensCurrentMax = model.LensCurrentMax;
         }
         if (LorsaLixConstants.FloatEquals(_lensPower.Value, model.LensPower, 0.0001) == false)
         {
            LensPower = model.LensPower.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(LensPowerMin, model.LensPowerMin, 0.0001) == false)
         {
            LensPowerMin = model.LensPowerMin;
         }
         if (LorsaLixConstants.DoubleEquals(LensPowerMax, model.LensPowerMax, 0.0001) == false)
         {
            LensPowerMax = model.LensPowerMax;
         }
         // The model's mode flags override whatever the SelectedLensModeOption setter derived
         // above.
         if (IsCurrentLensModeSelected != model.IsCurrentLensModeSelected)
         {
            IsCurrentLensModeSelected = model.IsCurrentLensModeSelected;
         }
         if (IsPowerLensModeSelected != model.IsPowerLensModeSelected)
         {
            IsPowerLensModeSelected = model.IsPowerLensModeSelected;
         }
         if (ResultingPower != model.ResultingPower)
         {
            ResultingPower = model.ResultingPower;
         }
         if (ResultingCurrent != model.ResultingCurrent)
         {
            ResultingCurrent = model.ResultingCurrent;
         }
         if (LorsaLixConstants.FloatEquals(_aoiOffsetX.Value, model.AOIOffsetX, 0.0001) == false)
         {
            // AOI offsets and sweep values are assigned through their rounding setters, so each
            // differing value also schedules a device write.
            AOIOffsetX = model.AOIOffsetX.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(AOIOffsetXMin, model.AOIOffsetXMin, 0.0001) == false)
         {
            AOIOffsetXMin = model.AOIOffsetXMin;
         }
         if (LorsaLixConstants.DoubleEquals(AOIOffsetXMax, model.AOIOffsetXMax, 0.0001) == false)
         {
            AOIOffsetXMax = model.AOIOffsetXMax;
         }
         if (LorsaLixConstants.FloatEquals(_aoiOffsetY.Value, model.AOIOffsetY, 0.0001) == false)
         {
            AOIOffsetY = model.AOIOffsetY.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(AOIOffsetYMin, model.AOIOffsetYMin, 0.0001) == false)
         {
            AOIOffsetYMin = model.AOIOffsetYMin;
         }
         if (LorsaLixConstants.DoubleEquals(AOIOffsetYMax, model.AOIOffsetYMax, 0.0001) == false)
         {
            AOIOffsetYMax = model.AOIOffsetYMax;
         }
         if (LorsaLixConstants.FloatEquals(_startCurrent.Value, model.StartCurrent, 0.0001) == false)
         {
            StartCurrent = model.StartCurrent.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(StartCurrentMinimum, model.StartCurrentMinimum, 0.0001) == false)
         {
            StartCurrentMinimum = model.StartCurrentMinimum;
         }
         if (LorsaLixConstants.DoubleEquals(StartCurrentMaximum, model.StartCurrentMaximum, 0.0001) == false)
         {
            StartCurrentMaximum = model.StartCurrentMaximum;
         }
         if (LorsaLixConstants.FloatEquals(_stopCurrent.Value, model.StopCurrent, 0.0001) == false)
         {
            StopCurrent = model.StopCurrent.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(StopCurrentMinimum, model.StopCurrentMinimum, 0.0001) == false)
         {
            StopCurrentMinimum = model.StopCurrentMinimum;
         }
         if (LorsaLixConstants.DoubleEquals(StopCurrentMaximum, model.StopCurrentMaximum, 0.0001) == false)
         {
            StopCurrentMaximum = model.StopCurrentMaximum;
         }
         if (LorsaLixConstants.FloatEquals(_startCurrent.Value, model.StartCurrent, 0.0001) == false)
         {
            StartCurrent = model.StartCurrent.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(StartCurrentMinimum, model.StartCurrentMinimum, 0.0001) == false)
         {
            StartCurrentMinimum = model.StartCurrentMinimum;
         }
         if (LorsaLixConstants.DoubleEquals(StartCurrentMaximum, model.StartCurrentMaximum, 0.0001) == false)
         {
            StartCurrentMaximum = model.StartCurrentMaximum;
         }
         if (LorsaLixConstants.FloatEquals(_startPower.Value, model.StartPower, 0.0001) == false)
         {
            StartPower = model.StartPower.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(StartPowerMinimum, model.StartPowerMinimum, 0.0001) == false)
         {
            StartPowerMinimum = model.StartPowerMinimum;
         }
         if (LorsaLixConstants.DoubleEquals(StartPowerMaximum, model.StartPowerMaximum, 0.0001) == false)
         {
            StartPowerMaximum = model.StartPowerMaximum;
         }
         if (LorsaLixConstants.FloatEquals(_stopPower.Value, model.StopPower, 0.0001) == false)
         {
            StopPower = model.StopPower.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(StopPowerMinimum, model.StopPowerMinimum, 0.0001) == false)
         {
            StopPowerMinimum = model.StopPowerMinimum;
         }
         if (LorsaLixConstants.DoubleEquals(StopPowerMaximum, model.StopPowerMaximum, 0.0001) == false)
         {
            StopPowerMaximum = model.StopPowerMaximum;
         }
         if (LorsaLixConstants.FloatEquals(_autofocusFrameCount.Value, model.AutofocusFrameCount, 0.0001) == false)
         {
            AutofocusFrameCount = model.AutofocusFrameCount.ToString(CultureInfo.CurrentCulture);
         }
         if (LorsaLixConstants.DoubleEquals(AutofocusFrameCountMin, model.AutofocusFrameCountMin, 0.0001) == false)
         {
            AutofocusFrameCountMin = model.AutofocusFrameCountMin;
         }
         if (LorsaLixConstants.DoubleEquals(AutofocusFrameCountMax, model.AutofocusFrameCountMax, 0.0001) == false)
         {
            AutofocusFrameCountMax = model.AutofocusFrameCountMax;
         }
         if (SelectedAOISizeOption != model.SelectedAOISizeOption)
         {
            SelectedAOISizeOption = model.SelectedAOISizeOption;
         }
         if (AOISizeOptions != model.AOISizeOptions)
         {
            AOISizeOptions = model.AOISizeOptions;
         }
         // Changing OE autofocus here runs UpdateOeSliders, which may start another ReadValues.
         if (IsOeAutofocusEnabled != model.IsOeAutofocusEnabled)
         {
            IsOeAutofocusEnabled = model.IsOeAutofocusEnabled;
         }
         if (OeAutofocusStatus != model.OeAutofocusStatus)
         {
            OeAutofocusStatus = model.OeAutofocusStatus;
         }
      }
   }

    /// <summary>
    /// The capability flags below gate the view and ElectronicSharedEventInvoked. They are set from
    /// the executor in PostRegistration and from the model in OnViewExecutorChange.
    /// </summary>
    private bool _isFocalPowerAllowed;
    public bool IsFocalPowerAllowed
    {
        get { return _isFocalPowerAllowed; }
        set { SetProperty(ref _isFocalPowerAllowed, value); }
    }

    private bool _isAutoFocusAllowed;
    public bool IsAutoFocusAllowed
    {
        get { return _isAutoFocusAllowed; }
        set { SetProperty(ref _isAutoFocusAllowed, value); }
    }

    /// <summary>
    /// When true, OnViewExecutorChange copies the whole OE block, and the shared update event
    /// triggers a device read.
    /// </summary>
    private bool _isOeLensControlAllowed;
    public bool IsOeLensControlAllowed
    {
        get { return _isOeLensControlAllowed; }
        set { SetProperty(ref _isOeLensControlAllowed, value); }
    }

    /// <summary>
    /// Set from IsOeAutofocusPresent at registration and from the model afterwards. Loading the
    /// autofocus ranges depends on IsOeAutofocusEnabled instead.
    /// </summary>
    private bool _isOeAutoFocusAllowed;
    public bool IsOeAutoFocusAllowed
    {
        get { return _isOeAutoFocusAllowed; }
        set { SetProperty(ref _isOeAutoFocusAllowed, value); }
    }

      /// <summary>
      /// Device-only variants of the focus-lost handlers. Each sends the current value with the
      /// real-time flag and validity, but skips the preceding state write and any range refresh.
      /// </summary>
      private void OnFocalPowerFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeFocalPowerInDeviceAsync(_focalPower.Value, _isRealTimeInputEnabled, IsValid(nameof(FocalPowerText)));
      }

      private void OnFocusStepperFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeFocusStepperInDeviceAsync(_focusStepper.Value, _isRealTimeInputEnabled, IsValid(nameof(FocusStepperText)));
      }

      private void OnFocusStepperLowerLimitFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeFocusStepperLowerLimitInDeviceAsync(_focusStepperLowerLimit.Value, _isRealTimeInputEnabled, IsValid(nameof(FocusStepperLowerLimitText)));
      }

      private void OnFocusStepperUpperLimitFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeFocusStepperUpperLimitInDeviceAsync(_focusStepperUpperLimit.Value, _isRealTimeInputEnabled, IsValid(nameof(FocusStepperUpperLimitText)));
      }

      private void OnLensPowerFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeLensPowerInDeviceAsync(_lensPower.Value, _isRealTimeInputEnabled, IsValid(nameof(LensPowerText)));
      }

      private void OnLensCurrentFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeLensCurrentInDeviceAsync(_lensCurrent.Value, _isRealTimeInputEnabled, IsValid(nameof(LensCurrentText)));
      }

      private void OnAOIOffsetXFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeAoiOffsetXInDeviceAsync(_aoiOffsetX.Value, _isRealTimeInputEnabled, IsValid(nameof(AOIOffsetXText)));
      }

      private void OnAOIOffsetYFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeAoiOffsetYInDeviceAsync(_aoiOffsetY.Value, _isRealTimeInputEnabled, IsValid(nameof(AOIOffsetYText)));
      }

      /// <summary>
      /// Unlike StartPowerFocusLost, this sends start power without calling
      /// UpdateOeAutofocusBoundaries afterwards.
      /// </summary>
      private void OnStartPowerFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeStartPowerInDeviceAsync(_startPower.Value, _isRealTimeInputEnabled, IsValid(nameof(StartPowerText)));
      }

      private void OnStopPowerFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeStopPowerInDeviceAsync(_stopPower.Value, _isRealTimeInputEnabled, IsValid(nameof(StopPowerText)));
      }

      /// <summary>
      /// Sends only start current, with no refresh of the current sweep ranges.
      /// </summary>
      private void OnStartCurrentFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeStartCurrentInDeviceAsync(_startCurrent.Value, _isRealTimeInputEnabled, IsValid(nameof(StartCurrentText)));
      }

      private void OnStopCurrentFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeStopCurrentInDeviceAsync(_stopCurrent.Value, _isRealTimeInputEnabled, IsValid(nameof(StopCurrentText)));
      }

      /// <summary>
      /// Sends the frame count with its validity from the AutofocusFrameCountText rule, which
      /// exists only after a ReadValues with OE autofocus enabled.
      /// </summary>
      private void OnAutofocusFrameCountFocusLost_AsTask()
      {
         ViewExecutorModule.ChangeAutofocusFrameCountInDeviceAsync(_autofocusFrameCount.Value, _isRealTimeInputEnabled, IsValid(nameof(AutofocusFrameCountText)));
      }
   }
