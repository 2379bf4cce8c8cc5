/*
 * Declares, as EIcc4CRegisters values, the registers a PWM channel works with: input stage system,
 * static input, vector pattern settings, signal generator, connected device type and
 * offset-and-scale conditioning. Each implementation supplies its own register values through
 * these properties, and it computes vector memory, start and end indices from a point count.
 */
using ICC4cPwmSdk.Dtos;

namespace ICC4cPwmSdk.Device.Registers
{
    public interface IIcc4CPwmRegisters
    {
        bool IsCorrectChannel(EChannel channel);
        EIcc4CRegisters InputSignalStageSystem { get; }
        EIcc4CRegisters InputStageStaticInputId { get; }
        EIcc4CRegisters InputStageStaticInputCurrent { get; }
        EIcc4CRegisters InputStageVectorPatternId { get; }
        EIcc4CRegisters InputStageVectorPatternUnitType { get; }
        EIcc4CRegisters InputStageVectorPatternRun { get; }
        EIcc4CRegisters InputStageVectorPatternStartIndex { get; }
        EIcc4CRegisters InputStageVectorPatternEndIndex { get; }
        EIcc4CRegisters InputStageVectorPatternSampleRate { get; }
        EIcc4CRegisters InputStageVectorPatternMinimumSamplingRate { get; }
        EIcc4CRegisters InputStageVectorPatternMaximumSamplingRate { get; }
        EIcc4CRegisters InputStageVectorPatternCycles { get; }
        EIcc4CRegisters InputStageVectorPatternExternalTrigger { get; }
        EIcc4CRegisters ConnectedDeviceType { get; }
        EIcc4CRegisters InputStageSignalGeneratorId { get; }
        EIcc4CRegisters InputConditioningOffsetAndScaleGain { get; }
        EIcc4CRegisters InputConditioningOffsetAndScaleOffset { get; }
        /// <summary>
        /// Each of these three takes a number of vector points and returns an index. How the index
        /// is derived is left to the implementation.
        /// </summary>
        int GetVpmMemoryIndex(int numberOfPoints);
        int GetVectorStartIndex(int numberOfPoints);
        int GetVectorEndIndex(int numberOfPoints);
    }
}
