/*
 * Edits the active and idle focal powers and the trigger sense for switched mode, mirroring each
 * value between text fields, the executor's state and the device. Each power has three string
 * properties over one FloatDataModel: the plain setter cleans input and sends it to the device,
 * the State setter stores it in state, and the Text setter only sets it for validation.
 * SetFocalPowerBoundaries registers one range rule per power, both sharing the same limits. Model
 * updates come back through the plain setters, and each call is tagged with EFocalPower to pick
 * the channel.
 */
using System.Collections.Immutable;
using System.Globalization;
using System.Windows.Input;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using FenbeZa.Resources;
using GeneralModuleUi;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LorsaLix;
using Prism.Commands;

namespace FenbeZa.Mvvm.ViewModels.FocalPower;

public class FocalSystemSwitchedModeViewModel : AbstractWidgetRealTimeSliderViewModel<
    IFocalSystemSwitchedModeViewExecutor, 
    FocalSystemSwitchedModeModel,
    FocalSystemSwitchedModeViewModel>
{
    #region privute fields

    /// <summary>
    /// Both powers start at 0, and both share the -30 to 30 default limits until the boundaries are
    /// set.
    /// </summary>
    private FloatDataModel _activeFocalPower = new(0.0f);
    private FloatDataModel _idleFocalPower = new(0.0f);
    private FloatDataModel _focalPowerMinimum = new(-30.0f);
    private FloatDataModel _focalPowerMaximum = new(30.0f);
    private ImmutableList<string> _triggerSenseOptions;
    private string _selectedTriggerSense;
    private bool _isRealTime;

    #endregion

    #region Commands

    public ICommand ActiveFocalPowerFocusLostCommand { get; set; }
    public ICommand IdleFocalPowerFocusLostCommand { get; set; }

    #endregion

    public FocalSystemSwitchedModeViewModel()
    {
        ActiveFocalPowerFocusLostCommand = new DelegateCommand(ActiveFocalPowerFocusLost);
        IdleFocalPowerFocusLostCommand = new DelegateCommand(IdleFocalPowerFocusLost);
    }

    private void IdleFocalPowerFocusLost()
    {
        // Each focus-lost handler writes its own power to state and then to the device, tagged
        // Idle or Active. The validity it passes is the combined check over both powers, not just
        // this one.
        ViewExecutorModule.ChangeValueInState(EFocalPower.Idle, _idleFocalPower.Value);
        ViewExecutorModule.ChangeValueInDeviceAsync(EFocalPower.Idle, _idleFocalPower.Value, _isRealTime, IsValid());
    }

    private void ActiveFocalPowerFocusLost()
    {
        ViewExecutorModule.ChangeValueInState(EFocalPower.Active, _activeFocalPower.Value);
        ViewExecutorModule.ChangeValueInDeviceAsync(EFocalPower.Active, _activeFocalPower.Value, _isRealTime, IsValid());
    }

    public override void PostRegistration()
    {
        ViewExecutorModule.GetValuesFromDevice();
    }

    public void SetFocalPowerBoundaries(float minimum, float maximum)
    {
        FocalPowerMinimum = minimum;
        FocalPowerMaximum = maximum;

        // Two rules, keyed by the Text property names, check the active and idle fields against
        // the same limits. IsValid looks the rules up by these names.
        Rules.AddRange(
            $"{nameof(ActiveFocalPowerText)}",
            Localization.ActiveFocalPower, 
            _focalPowerMinimum.Value, 
            _focalPowerMaximum.Value, 
            x => x._activeFocalPower.Value,
            true, 
            true);

        Rules.AddRange(
            $"{nameof(IdleFocalPowerText)}",
            Localization.IdleFocalPower,
            _focalPowerMinimum.Value,
            _focalPowerMaximum.Value,
            x => x._idleFocalPower.Value,
            true,
            true);
    }

    public string SelectedTriggerSense
    {
        get => _selectedTriggerSense;
        set
        {
            // The executor hears of a trigger sense only on a real change, together with the
            // current real-time flag. When a model update sets a new sense, it is also echoed back
            // this way.
            if(_selectedTriggerSense != value)
            {
                SetProperty(ref _selectedTriggerSense, value);
                ViewExecutorModule.TriggerSenseChanged(value, _isRealTime);
            }
        }
    }
    public ImmutableList<string> TriggerSenseOptions
    {
        get => _triggerSenseOptions;
        set => SetProperty(ref _triggerSenseOptions, value);
    }

    public bool IsRealTimeInputEnabled
    {
        get => _isRealTime;
        set => SetProperty(ref _isRealTime, value);
    }

    public float FocalPowerMinimum
    {
        get => _focalPowerMinimum.Value;
        // The limits are stored through their current-culture string form, because the
        // FloatDataModel fields are set from text.
        set => SetProperty(ref _focalPowerMinimum, value.ToString(CultureInfo.CurrentCulture));
    }

    public float FocalPowerMaximum
    {
        get => _focalPowerMaximum.Value;
        set => SetProperty(ref _focalPowerMaximum, value.ToString(CultureInfo.CurrentCulture));
    }

    public string ActiveFocalPower
    {
        get => _activeFocalPower.Representation;
        set
        {
            var cleaner = GeneralModuleUiConstants.DoubleStringToFloatString(value);
            // Cleaned input triggers a device write through SetWhenAvailable only when the value
            // changed and is a number. Here validity covers the active rule alone, unlike in the
            // focus-lost handler.
            if(SetProperty(ref _activeFocalPower, cleaner) &&
               !float.IsNaN(_activeFocalPower.Value))
            {
                SetWhenAvailable(_activeFocalPower, () =>
                {
                    ViewExecutorModule.ChangeValueInDeviceAsync(EFocalPower.Active, _activeFocalPower.Value, _isRealTime, IsValid(nameof(ActiveFocalPowerText)));
                });
            }
        }
    }

    public string ActiveFocalPowerState
    {
        get => _activeFocalPower.Representation;
        set => SetPropertyIfStable(_activeFocalPower, () =>
        {
            ViewExecutorModule.ChangeValueInState(EFocalPower.Active, _activeFocalPower.Value);
        });
    }

    public string ActiveFocalPowerText
    {
        get => _activeFocalPower.Representation;
        set
        {
            SetProperty(ref _activeFocalPower, value);
        }
    }

    public string IdleFocalPower
    {
        get => _idleFocalPower.Representation;
        set
        {
            var cleaner = GeneralModuleUiConstants.DoubleStringToFloatString(value);
            // Follows the same path as the active setter, but tagged Idle and validated against
            // the idle rule only.
            if (SetProperty(ref _idleFocalPower, cleaner) && 
                !float.IsNaN(_idleFocalPower.Value))
            {
                SetWhenAvailable(_idleFocalPower, () =>
                {
                    ViewExecutorModule.ChangeValueInDeviceAsync(EFocalPower.Idle, _idleFocalPower.Value, _isRealTime, IsValid(nameof(IdleFocalPowerText)));
                });
            }
        }
    }

    public string IdleFocalPowerState
    {
        get => _idleFocalPower.Representation;
        set => SetPropertyIfStable(_idleFocalPower, () =>
        {
            ViewExecutorModule.ChangeValueInState(EFocalPower.Idle, _idleFocalPower.Value);
        });
    }

    public string IdleFocalPowerText
    {
        get => _idleFocalPower.Representation;
        set
        {
            SetProperty(ref _idleFocalPower, value);
        }
    }

    private bool IsValid()
    {
        // Checks the idle and active rules together. SetToDevice and both focus-lost handlers use
        // this combined result.
        return IsValid(nameof(IdleFocalPowerText), nameof(ActiveFocalPowerText));
    }

    public void SetToDevice()
    {
        if (IsValid())
        {
            // Both powers are written in one call. The trigger sense is then sent with true in
            // place of _isRealTime.
            ViewExecutorModule.FocalPowerSetToDevice(_activeFocalPower.Value, _idleFocalPower.Value);
            ViewExecutorModule.TriggerSenseChanged(_selectedTriggerSense, true);
        }
    }

    public override void OnViewExecutorChange(FocalSystemSwitchedModeModel model)
    {
        if (model == null)
        {
            return;
        }

        // Options are compared by reference, since ImmutableList does not override !=. They are
        // updated before the selection, so a bound list already holds any new entry when the
        // selected value changes.
        if (TriggerSenseOptions != model.TriggerSenseOptions)
        {
            TriggerSenseOptions = model.TriggerSenseOptions;
        }

        if (SelectedTriggerSense != model.SelectedTriggerSense)
        {
            SelectedTriggerSense = model.SelectedTriggerSense;
        }

        // Powers are compared with FloatEquals so that near-equal values are not rewritten. A real
        // difference is formatted in the current culture and goes through the plain setter, which
        // may send it on to the device.
        if (!LorsaLixConstants.FloatEquals(_activeFocalPower.Value, model.ActiveFocalPower))
        {
            ActiveFocalPower = model.ActiveFocalPower.ToString(CultureInfo.CurrentCulture);
        }

        if (!LorsaLixConstants.FloatEquals(_idleFocalPower.Value, model.IdleFocalPower))
        {
            IdleFocalPower = model.IdleFocalPower.ToString(CultureInfo.CurrentCulture);
        }

        if (_isRealTime != model.IsRealTime)
        {
            IsRealTimeInputEnabled = model.IsRealTime;
        }
    }
}
