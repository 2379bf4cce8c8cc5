/*
 * Carries one channel's signal-generator settings between the controller and the transporter:
 * amplitude, frequency, offset, phase delay, shape, whether the waveform runs, and the unit. The
 * constructor sets all seven, and each stays settable afterwards.
 */
namespace ICC4cPwmSdk.Dtos
{
    public class SignalGeneratorParametersDto
    {
        public SignalGeneratorParametersDto(float amplitude, float frequency, float offset, float phaseDelay,
            EInputSignalSignalGeneratorShape shape, bool waveformRun, ELensUnitType unitType)
        {
            Amplitude = amplitude;
            Frequency = frequency;
            Offset = offset;
            PhaseDelay = phaseDelay;
            Shape = shape;
            WaveformRun = waveformRun;
            UnitType = unitType;
        }

        public float Amplitude { get; set; }
        public float Frequency { get; set; }
        public float Offset { get; set; }
        public float PhaseDelay { get; set; }
        public EInputSignalSignalGeneratorShape Shape { get; set; }
        public bool WaveformRun { get; set; }
        public ELensUnitType UnitType { get; set; }
    }
}
