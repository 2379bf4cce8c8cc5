namespace MrE2ModuleSdk.Dto
{
    /// <summary>
    /// Signal generator settings of one axis; Shape is the EWaveformShape value.
    /// </summary>
    public class SignalGeneratorValuesDto
    {
        public SignalGeneratorValuesDto(float amplitude, float frequency, float offset, float phaseDelay, int shape, bool isRunning)
        {
            Amplitude = amplitude;
            Frequency = frequency;
            Offset = offset;
            PhaseDelay = phaseDelay;
            Shape = shape;
            IsRunning = isRunning;
        }

        public float Amplitude { get; }
        public float Frequency { get; }
        public float Offset { get; }
        public float PhaseDelay { get; }
        public int Shape { get; }
        public bool IsRunning { get; }
    }
}
