/*
 * Holds the state of the lens control widget. Most numeric settings come as a float value with a
 * double minimum and maximum. The model also carries Is...Allowed and Is...Enabled flags for focal
 * power, auto focus and the "Oe" lens control and autofocus. It keeps string status texts and
 * option lists with their selected entries for config data, lens mode and AOI size. The
 * constructor fills only the real-time flag, the three option lists and their selections. Every
 * other member keeps its default (0, false or null) until the view executor assigns it.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using System.Collections.Generic;

namespace GenICamDriverModule.Mvvm.Models;

public class LensControlWidgetModel : AbstractWidgetModel
{
    public LensControlWidgetModel(ActionButtonContextMenuItem[] actionList, bool isRealTimeInputEnabled, List<string> configDataOptions, List<string> lensModeOptions, List<string> aoiSizeOptions, string selectedAOISizeOption, string selectedLensModeOption, string selectedConfigDataOption) : base(actionList)
    {
        IsRealTimeInputEnabled = isRealTimeInputEnabled;
        ConfigDataOptions = configDataOptions;
        LensModeOptions = lensModeOptions;
        AOISizeOptions = aoiSizeOptions;
        SelectedAOISizeOption = selectedAOISizeOption;
        SelectedLensModeOption = selectedLensModeOption;
        SelectedConfigDataOption = selectedConfigDataOption;
    }

    public bool IsRealTimeInputEnabled { get; set; }

    public bool IsLensControlEnabled { get; set; }

    public string LensConnection { get; set; }

    public string LensStatus { get; set; }

    /// <summary>
    /// The pattern of a float value with double bounds repeats for the focus stepper, its limits,
    /// the currents, the powers, the AOI offsets and the autofocus frame count.
    /// </summary>
    public float FocalPower { get; set; }
    public double FocalPowerMin { get; set; }
    public double FocalPowerMax { get; set; }

    public bool IsFocusAutoEnabled { get; set; }

    /// <summary>
    /// This is held as a string, not as a flag or a number.
    /// </summary>
    public string FocusInitialize { get; set; }

    public float FocusStepper { get; set; }
    public double FocusStepperMin { get; set; }
    public double FocusStepperMax { get; set; }

    /// <summary>
    /// The lower and upper stepper limits each carry their own range, separate from the range of
    /// the stepper itself.
    /// </summary>
    public float FocusStepperLowerLimit { get; set; }
    public double FocusStepperLowerLimitMin { get; set; }
    public double FocusStepperLowerLimitMax { get; set; }

    public float FocusStepperUpperLimit { get; set; }
    public double FocusStepperUpperLimitMin { get; set; }
    public double FocusStepperUpperLimitMax { get; set; }

    public bool IsFocalPowerAllowed { get; set; }
    public bool IsAutoFocusAllowed { get; set; }
    /// <summary>
    /// The Oe flags are kept apart from IsAutoFocusAllowed and IsLensControlEnabled, so the two
    /// kinds of lens control can be enabled one by one.
    /// </summary>
    public bool IsOeLensControlAllowed { get; set; }
    public bool IsOeAutoFocusAllowed { get; set; }
    public bool IsOeAutofocusEnabled { get; set; }
    public bool IsOeLensControlEnabled { get; set; }

    public List<string> ConfigDataOptions { get; set; }
    public string SelectedConfigDataOption { get; set; }

    public float LensTemperature { get; set; }

    public string LensSerialNumber { get; set; }

    public List<string> LensModeOptions { get; set; }

    public string SelectedLensModeOption { get; set; }

    public float MaxPositiveCurrent { get; set; }
    public double MaxPositiveCurrentMin { get; set; }
    public double MaxPositiveCurrentMax { get; set; }

    public float MaxNegativeCurrent { get; set; }
    public double MaxNegativeCurrentMin { get; set; }
    public double MaxNegativeCurrentMax { get; set; }

    public float LensCurrent { get; set; }
    public double LensCurrentMin { get; set; }
    public double LensCurrentMax { get; set; }

    public float LensPower { get; set; }
    public double LensPowerMin { get; set; }
    public double LensPowerMax { get; set; }

    /// <summary>
    /// These two flags mirror the lens mode choice as booleans alongside SelectedLensModeOption.
    /// Nothing in this class keeps them consistent with each other.
    /// </summary>
    public bool IsCurrentLensModeSelected { get; set; }
    public bool IsPowerLensModeSelected { get; set; }

    /// <summary>
    /// The resulting power and current carry no bounds, unlike the power and current settings
    /// above.
    /// </summary>
    public float ResultingPower { get; set; }

    public float ResultingCurrent { get; set; }

    public float AOIOffsetX { get; set; }
    public double AOIOffsetXMin { get; set; }
    public double AOIOffsetXMax { get; set; }

    public float AOIOffsetY { get; set; }
    public double AOIOffsetYMin { get; set; }
    public double AOIOffsetYMax { get; set; }

    /// <summary>
    /// The start and stop bounds use the suffixes Minimum and Maximum, not Min and Max as elsewhere
    /// in this class.
    /// </summary>
    public float StartCurrent { get; set; }
    public double StartCurrentMinimum { get; set; }
    public double StartCurrentMaximum { get; set; }
    public float StopCurrent { get; set; }
    public double StopCurrentMinimum { get; set; }
    public double StopCurrentMaximum { get; set; }
    public float StopPower { get; set; }
    public double StopPowerMinimum { get; set; }
    public double StopPowerMaximum { get; set; }
    public float StartPower { get; set; }
    public double StartPowerMinimum { get; set; }
    public double StartPowerMaximum { get; set; }

    /// <summary>
    /// The frame count is a float like the other ranged values, though it counts whole frames.
    /// </summary>
    public float AutofocusFrameCount { get; set; }
    public double AutofocusFrameCountMin { get; set; }
    public double AutofocusFrameCountMax { get; set; }

    public List<string> AOISizeOptions { get; set; }

    public string SelectedAOISizeOption { get; set; }

    public string OeAutofocusStatus { get; set; }
}
