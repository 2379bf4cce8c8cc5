/*
 * Holds the UI state of the focal power widget: the selectable operation modes, the current
 * selection, real-time and lens flags, and one optional sub-model per operation mode. The
 * constructor sets the mode list and flags; the per-mode sub-models start out null and are
 * assigned later.
 */
using System.Collections.Immutable;
using FenbeZa.Utils;
using GeneralModuleUi.Mvvm.Module.Model;

namespace FenbeZa.Mvvm.Models.FocalPower;

public class FocalSystemModel : AbstractWidgetModel
{
  public FocalSystemModel(ActionButtonContextMenuItem[] actionList,
                          ImmutableList<string> operationModes, string selectedOperationMode,
                          bool isRealTime, bool isLensConfigured)
    : base(actionList)
  {
    OperationModes = operationModes;
    SelectedOperationMode = selectedOperationMode;
    IsRealTime = isRealTime;
    IsLensConfigured = isLensConfigured;
    // The constructor starts real-time input as allowed; callers must clear it to block input.
    IsRealTimeInputAllowed = true;
  }

  /// <summary>
  /// This and the other three mode sub-models stay null until a caller assigns them, so readers
  /// must check for null.
  /// </summary>
  public FocalSystemContinuousModeModel? ContinuousModeModel { get; set; }
  public FocalSystemSwitchedModeModel? SwitchedModeModel { get; set; }
  public FocalSystemWaveformModeModel? WaveformModeModel { get; set; }

  public FocalSystemAnalogModeModel? AnalogModeModel { get; set; }

  public ImmutableList<string> OperationModes { get; set; }
  public string SelectedOperationMode { get; set; }
  public bool IsRealTime { get; set; }
  public bool IsLensConfigured { get; set; }
  public bool IsRealTimeInputAllowed { get; set; }
}
