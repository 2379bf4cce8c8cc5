/*
 * Connects a focal power text input to the device through the view executor. One stored value is
 * exposed as three string properties. FocalPower sends edits to the device, FocalPowerState only
 * updates executor state, and FocalPowerText is the field that the range rule validates. That rule
 * is added only in SetFocalPowerBoundaries. Values coming back from the executor go through the
 * FocalPower setter, so a changed value from the model can be sent on to the device again.
 */
using System.Globalization;
using System.Windows.Input;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using GeneralModuleUi;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Resources;
using GeneralModuleUi.ValidationRule;
using LorsaLix;
using LorsaLix.Module;
using Prism.Commands;

namespace FenbeZa.Mvvm.ViewModels.FocalPower;

public class FocalSystemContinuousModeViewModel:AbstractWidgetRealTimeSliderViewModel<IFocalSystemContinuousModeViewExecutor,
    FocalSystemContinuousModeModel,
    FocalSystemContinuousModeViewModel>
{
    #region Commands

    public ICommand FocalPowerFocusLostCommand { get; set; }

    #endregion

    #region privute fields

    /// <summary>
    /// Defaults are a power of 0 within -30 to 30 until boundaries are set.
    /// </summary>
    private FloatDataModel _focalPower = new(0.0f);
    private FloatDataModel _focalPowerMinimum = new(-30.0f);
    private FloatDataModel _focalPowerMaximum = new(30.0f);
    private bool _isRealTime;

    #endregion

    public FocalSystemContinuousModeViewModel()
    {
        FocalPowerFocusLostCommand = new DelegateCommand(FocalPowerFocusLost);
    }

    /// <summary>
    /// On focus loss the current value is stored in executor state and also sent to the device,
    /// together with the real-time flag and the validation result.
    /// </summary>
    private void FocalPowerFocusLost()
    {
        ViewExecutorModule.ChangeValueInState(_focalPower.Value);
        ViewExecutorModule.ChangeValueInDeviceAsync(_focalPower.Value, _isRealTime, IsValid());
    }

    public override void PostRegistration()
    {
        ViewExecutorModule.GetValuesFromDevice();
    }

    public void SetFocalPowerBoundaries(float minimum, float maximum)
    {
        FocalPowerMinimum = minimum;
        FocalPowerMaximum = maximum;

        // The rule reads the stored power value and checks it against the limits just set, using
        // localized text as its label.
        Rules.AddRange(
            $"{nameof(FocalPowerText)}",
            Localization.FocalPower,
            _focalPowerMinimum.Value,
            _focalPowerMaximum.Value,
            x => x._focalPower.Value,
            true,
            true);
    }

    public bool IsRealTimeInputEnabled
    {
        get => _isRealTime;
        set => SetProperty(ref _isRealTime, value);
    }

    public float FocalPowerMinimum
    {
        get => _focalPowerMinimum.Value;
        // Limits are stored through their current-culture string form and read back as floats.
        set => SetProperty(ref _focalPowerMinimum, value.ToString(CultureInfo.CurrentCulture));
    }

    public float FocalPowerMaximum
    {
        get => _focalPowerMaximum.Value;
        set => SetProperty(ref _focalPowerMaximum, value.ToString(CultureInfo.CurrentCulture));
    }

    public string FocalPower
    {
        get => _focalPower.Representation;
        set
        {
            // The input text is normalised before it is stored; if the parsed value is NaN,
            // nothing is sent to the device.
            var cleaner = GeneralModuleUiConstants.DoubleStringToFloatString(value);
            if(SetProperty(ref _focalPower, cleaner) &&
               !float.IsNaN(_focalPower.Value))
            {
                SetWhenAvailable(_focalPower, () =>
                {
                    ViewExecutorModule.ChangeValueInDeviceAsync(_focalPower.Value, _isRealTime, IsValid());
                });
            }
        }
    }

    public string FocalPowerState
    {
        get => _focalPower.Representation;
        set => SetPropertyIfStable(_focalPower, () =>
        {
            ViewExecutorModule.ChangeValueInState(_focalPower.Value);
        });
    }

    public string FocalPowerText
    {
        get => _focalPower.Representation;
        set
        {
            SetProperty(ref _focalPower, value);
        }
    }

    private bool IsValid()
    {
        return IsValid(nameof(FocalPowerText));
    }

    /// <summary>
    /// Sends the value only if the FocalPowerText rule passes; otherwise nothing happens.
    /// </summary>
    public void SetToDevice()
    {
        if (IsValid())
        { 
            ViewExecutorModule.FocalPowerSetToDevice(_focalPower.Value);
        }
    }

    public override void OnViewExecutorChange(FocalSystemContinuousModeModel model)
    {
        if (model == null)
        {
            return;
        }

        // A tolerant comparison means the text is not rewritten for a value that already matches.
        if (!LorsaLixConstants.FloatEquals(_focalPower.Value, model.FocalPower))
        {
            FocalPower = model.FocalPower.ToString(CultureInfo.CurrentCulture);
        }

        if (_isRealTime != model.IsRealTime)
        {
            IsRealTimeInputEnabled = model.IsRealTime;
        }
    }
}
