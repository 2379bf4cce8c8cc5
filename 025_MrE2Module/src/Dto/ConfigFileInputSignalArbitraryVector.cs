/*
 * Carries one channel's arbitrary-vector settings: a running flag, a sample frequency and a unit
 * type from the core DTOs. Each value is copied in unchanged.
 */
using GeneralModuleCore.Dtos;

namespace MrE2Module.Dto
{
    public class ConfigFileInputSignalArbitraryVector
    {
        public ConfigFileInputSignalArbitraryVector(bool isRunning, float sampleFrequency, EUnitType unitType)
        {
            IsRunning = isRunning;
            SampleFrequency = sampleFrequency;
            UnitType = unitType;
        }

        public bool IsRunning { get; set; }
        public float SampleFrequency { get; set; }
        public EUnitType UnitType { get; set; }
    }
}
