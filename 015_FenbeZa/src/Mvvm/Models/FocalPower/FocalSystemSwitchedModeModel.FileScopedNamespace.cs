/*
 * Holds the UI state of the switched focal power mode: the active and idle focal powers, the
 * real-time flag and the trigger sense choices.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.Model;

namespace FenbeZa.Mvvm.Models.FocalPower;

public class FocalSystemSwitchedModeModel : AbstractWidgetModel
{
  public FocalSystemSwitchedModeModel(bool isRealTime, float activeFocalPower, float idleFocalPower, ImmutableList<string> triggerSenseOptions, string selectedTriggerSense)
    : base([])
  {
    IsRealTime = isRealTime;
    ActiveFocalPower = activeFocalPower;
    IdleFocalPower = idleFocalPower;
    TriggerSenseOptions = triggerSenseOptions;
    SelectedTriggerSense = selectedTriggerSense;
  }

  /// <summary>
  /// Not set by the constructor, so it starts false.
  /// </summary>
  public bool IsModeSelected { get; set; }
  public bool IsRealTime { get; set; }
  public float ActiveFocalPower { get; set; }
  public float IdleFocalPower { get; set; }
  public ImmutableList<string> TriggerSenseOptions { get; set; }
  public string SelectedTriggerSense { get; set; }
}
