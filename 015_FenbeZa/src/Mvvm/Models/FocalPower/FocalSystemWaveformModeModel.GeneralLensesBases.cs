/*
 * Holds the UI state of the waveform focal power mode on top of the grid-plot base typed to
 * waveform data rows. The constructor sets only the waveform and trigger choices and their
 * selections.
 */
using System.Collections.Immutable;
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.Model;

namespace FenbeZa.Mvvm.Models.FocalPower;

public class FocalSystemWaveformModeModel : AbstractFocalSystemGridPlotModel<FocalWaveformDataRow>
{
  public FocalSystemWaveformModeModel(ImmutableList<string> waveformTypes, string selectedWaveform, ImmutableList<string> triggerTypes, string selectedTrigger)
    : base([])
  {
    WaveformTypes = waveformTypes;
    SelectedWaveform = selectedWaveform;
    TriggerTypes = triggerTypes;
    SelectedTrigger = selectedTrigger;
  }

  public bool IsModeSelected { get; set; }
  public ImmutableList<string> WaveformTypes { get; set; }
  /// <summary>
  /// Like the other numeric properties here, starts at zero until assigned, since the constructor
  /// does not set it.
  /// </summary>
  public int Period { get; set; }
  public string SelectedWaveform { get; set; }
  public ImmutableList<string> TriggerTypes { get; set; }
  public string SelectedTrigger { get; set; }
  public bool IsRealTime { get; set; }
  public float RangeMin { get; set; }
  public float RangeMax { get; set; }
  public int Staircase { get; set; }
  /// <summary>
  /// Optional link to a continuous-mode model; null until assigned.
  /// </summary>
  public FocalSystemContinuousModeModel? ContinuousModeModel { get; set; }
  public bool IsRunning { get; set; }
}
