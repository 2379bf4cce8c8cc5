/*
 * Holds one axis's waveform settings: frequency, amplitude, offset and phase delay as floats. The
 * shape is an EWaveformShape enum, whereas the config-file generator entry keeps its shape as a
 * string.
 */
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models.InputSignalStage
{
    /// <summary>
    /// Contains Values for a specific Axis.
    /// </summary>
    public class InputSignalSignalGeneratorAxisModel
    {
        public float Frequency { get; set; }
        public float Amplitude { get; set; }
        public float Offset { get; set; }
        public float PhaseDelay { get; set; }
        public EWaveformShape Shape { get; set; }

        public InputSignalSignalGeneratorAxisModel(EWaveformShape shape, float frequency, float amplitude, float offset, float phaseDelay)
        {
            Shape = shape;
            Frequency = frequency;
            Amplitude = amplitude;
            Offset = offset;
            PhaseDelay = phaseDelay;
        }
    }
}
