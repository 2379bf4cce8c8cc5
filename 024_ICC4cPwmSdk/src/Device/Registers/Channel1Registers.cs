/*
 * Maps each register role of IIcc4CPwmRegisters to the matching Channel1 member of
 * EIcc4CRegisters, and derives channel 1's vector-data offsets from a point count. Callers can
 * confirm the map with IsCorrectChannel(EChannel.Channel1) before using it.
 */
using ICC4cPwmSdk.Dtos;

namespace ICC4cPwmSdk.Device.Registers
{
    public class Channel1Registers : AbstractChannelRegisters, IIcc4CPwmRegisters
    {
        protected override EChannel Channel
        {
            get { return EChannel.Channel1; }
        }

        public EIcc4CRegisters InputSignalStageSystem => EIcc4CRegisters.InputSignalStageSystemChannel1;
        public EIcc4CRegisters InputStageStaticInputId => EIcc4CRegisters.InputStageStaticInputIdChannel1;
        public EIcc4CRegisters InputStageStaticInputCurrent => EIcc4CRegisters.InputStageStaticInputCurrentChannel1;

        public EIcc4CRegisters InputStageVectorPatternId => EIcc4CRegisters.InputStageVectorPatternIdChannel1;
        public EIcc4CRegisters InputStageVectorPatternUnitType => EIcc4CRegisters.InputStageVectorPatternUnitTypeChannel1;
        public EIcc4CRegisters InputStageVectorPatternRun => EIcc4CRegisters.InputStageVectorPatternRunChannel1;
        public EIcc4CRegisters InputStageVectorPatternStartIndex => EIcc4CRegisters.InputStageVectorPatternStartIndexChannel1;
        public EIcc4CRegisters InputStageVectorPatternEndIndex => EIcc4CRegisters.InputStageVectorPatternEndIndexChannel1;
        public EIcc4CRegisters InputStageVectorPatternSampleRate => EIcc4CRegisters.InputStageVectorPatternSampleRateChannel1;
        public EIcc4CRegisters InputStageVectorPatternMinimumSamplingRate => EIcc4CRegisters.InputStageVectorPatternMinimumSamplingRateChannel1;
        public EIcc4CRegisters InputStageVectorPatternMaximumSamplingRate => EIcc4CRegisters.InputStageVectorPatternMaximumSamplingRateChannel1;
        public EIcc4CRegisters InputStageVectorPatternCycles => EIcc4CRegisters.InputStageVectorPatternCyclesChannel1;
        public EIcc4CRegisters InputStageVectorPatternExternalTrigger => EIcc4CRegisters.InputStageVectorPatternExternalTriggerChannel1;
        /// <summary>
        /// The device type comes from DeviceType1, whose name has no Channel suffix, unlike the
        /// other members here.
        /// </summary>
        public EIcc4CRegisters ConnectedDeviceType => EIcc4CRegisters.DeviceType1;
        public EIcc4CRegisters InputStageSignalGeneratorId => EIcc4CRegisters.InputStageSignalGeneratorIdChannel1;
        public EIcc4CRegisters InputConditioningOffsetAndScaleGain => EIcc4CRegisters.InputConditioningOffsetAndScaleGainChannel1;
        public EIcc4CRegisters InputConditioningOffsetAndScaleOffset => EIcc4CRegisters.InputConditioningOffsetAndScaleOffsetChannel1;

        /// <summary>
        /// Uses four units per point, so 100 points give 400; channel k's class returns k times
        /// this product. numberOfPoints is not checked: zero gives 0 and a negative count gives a
        /// negative index.
        /// </summary>
        public int GetVpmMemoryIndex(int numberOfPoints)
        {
            return (numberOfPoints * 4);
        }

        /// <summary>
        /// Channel 1's vector starts one block of numberOfPoints in, so 100 points give 100.
        /// </summary>
        public int GetVectorStartIndex(int numberOfPoints)
        {
            return numberOfPoints;
        }

        /// <summary>
        /// Ends at 2n, the same value Channel2Registers returns as its start, so neighbouring
        /// blocks share that boundary; 100 points give 200.
        /// </summary>
        public int GetVectorEndIndex(int numberOfPoints)
        {
            return (2*numberOfPoints);
        }
    }
}
