/*
 * Carries one channel's signal-generator settings as plain mutable data: a shape given as free
 * text, four float parameters, a running flag and a unit type from the core DTOs. The constructor
 * copies each argument into its property without checking ranges or null.
 */
using GeneralModuleCore.Dtos;

namespace MrE2Module.Dto
{
    public class ConfigFIleInputSignalSignalGenerator
    {
        public ConfigFIleInputSignalSignalGenerator(string shape, float frequency, float amplitude, float offset, float phaseDelay, bool isRunning, EUnitType unitType)
        {
            Shape = shape;
            Frequency = frequency;
            Amplitude = amplitude;
            Offset = offset;
            PhaseDelay = phaseDelay;
            IsRunning = isRunning;
            UnitType = unitType;
        }

        public string Shape { get; set; }
        public float Frequency { get; set; }
        public float Amplitude { get; set; }
        public float Offset { get; set; }
        public float PhaseDelay { get; set; }
        public bool IsRunning { get; set; }
        public EUnitType UnitType { get; set; }
    }
}
