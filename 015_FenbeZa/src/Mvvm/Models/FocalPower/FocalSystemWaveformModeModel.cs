/*
 * Holds the waveform-mode state: the waveform and trigger choices with their selections, the
 * period, range, staircase, running and real-time flags, and an embedded continuous-mode model.
 * Grid rows are FocalWaveformDataRow items handled by the grid-plot base, and the base gets no
 * menu actions. Only the four choice values are set by the constructor. The numbers start at 0,
 * the flags at false and the continuous model at null.
 */
using System.Collections.Immutable;
using FenbeZa.Dto;
using FenbeZa.Resources;
using GeneralModuleUi.Mvvm.Module.Model;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Mvvm.Models.FocalPower
{

    public class FocalSystemWaveformModeModel : AbstractFocalSystemGridPlotModel<FocalWaveformDataRow>
    {

        public FocalSystemWaveformModeModel(ImmutableList<string> waveformTypes, string selectedWaveform, ImmutableList<string> triggerTypes, string selectedTrigger)
            : base(new ActionButtonContextMenuItem[] {})
        {
            WaveformTypes = waveformTypes;
            SelectedWaveform = selectedWaveform;
            TriggerTypes = triggerTypes;
            SelectedTrigger = selectedTrigger;
        }


        public bool IsModeSelected { get; set; }

        public ImmutableList<string> WaveformTypes { get; set; }

        /// <summary>
        /// FenbeZaConstants.Limits holds the period bounds of 50 to 3000 as floats, while this
        /// value is an int.
        /// </summary>
        public int Period { get; set; }

        public string SelectedWaveform { get; set; }

        public ImmutableList<string> TriggerTypes { get; set; }

        public string SelectedTrigger { get; set; }

        public bool IsRealTime { get; set; }

        /// <summary>
        /// Nothing here keeps RangeMin below RangeMax. Note that WriteWaveformRange on the
        /// controller takes the maximum first.
        /// </summary>
        public float RangeMin { get; set; }

        public float RangeMax { get; set; }

        /// <summary>
        /// Limits holds staircase bounds of 3 to 50 as floats, and this int is not checked against
        /// them here.
        /// </summary>
        public int Staircase { get; set; }

        public FocalSystemContinuousModeModel ContinuousModeModel { get; set; }

        public bool IsRunning { get; set; }
    }

}
