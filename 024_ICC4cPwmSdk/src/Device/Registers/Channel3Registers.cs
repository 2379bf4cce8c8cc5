/*
 * Channel 3 counterpart of the channel 1 and 2 maps: each property returns the Channel3 member of
 * EIcc4CRegisters, and the index methods place channel 3's vector data after channel 2's.
 * IsCorrectChannel returns true only for EChannel.Channel3.
 */
using ICC4cPwmSdk.Dtos;

namespace ICC4cPwmSdk.Device.Registers
{
    public class Channel3Registers : AbstractChannelRegisters, IIcc4CPwmRegisters
    {
        protected override EChannel Channel
        {
            get { return EChannel.Channel3; }
        }

        public EIcc4CRegisters InputSignalStageSystem => EIcc4CRegisters.InputSignalStageSystemChannel3;
        public EIcc4CRegisters InputStageStaticInputId => EIcc4CRegisters.InputStageStaticInputIdChannel3;
        public EIcc4CRegisters InputStageStaticInputCurrent => EIcc4CRegisters.InputStageStaticInputCurrentChannel3;

        public EIcc4CRegisters InputStageVectorPatternId => EIcc4CRegisters.InputStageVectorPatternIdChannel3;
        public EIcc4CRegisters InputStageVectorPatternUnitType => EIcc4CRegisters.InputStageVectorPatternUnitTypeChannel3;
        public EIcc4CRegisters InputStageVectorPatternRun => EIcc4CRegisters.InputStageVectorPatternRunChannel3;
        public EIcc4CRegisters InputStageVectorPatternStartIndex => EIcc4CRegisters.InputStageVectorPatternStartIndexChannel3;
        public EIcc4CRegisters InputStageVectorPatternEndIndex => EIcc4CRegisters.InputStageVectorPatternEndIndexChannel3;
        public EIcc4CRegisters InputStageVectorPatternSampleRate => EIcc4CRegisters.InputStageVectorPatternSampleRateChannel3;
        public EIcc4CRegisters InputStageVectorPatternMinimumSamplingRate => EIcc4CRegisters.InputStageVectorPatternMinimumSamplingRateChannel3;
        public EIcc4CRegisters InputStageVectorPatternMaximumSamplingRate => EIcc4CRegisters.InputStageVectorPatternMaximumSamplingRateChannel3;
        public EIcc4CRegisters InputStageVectorPatternCycles => EIcc4CRegisters.InputStageVectorPatternCyclesChannel3;
        public EIcc4CRegisters InputStageVectorPatternExternalTrigger => EIcc4CRegisters.InputStageVectorPatternExternalTriggerChannel3;

        /// <summary>
        /// The device type comes from DeviceType3 rather than from a member with a Channel3 suffix.
        /// </summary>
        public EIcc4CRegisters ConnectedDeviceType => EIcc4CRegisters.DeviceType3;
        public EIcc4CRegisters InputStageSignalGeneratorId => EIcc4CRegisters.InputStageSignalGeneratorIdChannel3;
        public EIcc4CRegisters InputConditioningOffsetAndScaleGain => EIcc4CRegisters.InputConditioningOffsetAndScaleGainChannel3;
        public EIcc4CRegisters InputConditioningOffsetAndScaleOffset => EIcc4CRegisters.InputConditioningOffsetAndScaleOffsetChannel3;

        public int GetVpmMemoryIndex(int numberOfPoints)
        {
            // Three times the four-per-point size, so 100 points give 3 * 400 = 1200, the largest
            // offset of the three maps; huge counts overflow int.
            return 3 * (numberOfPoints * 4);
        }

        public int GetVectorStartIndex(int numberOfPoints)
        {
            // Starts at 3n, equal to Channel2Registers' end; 100 points give 300.
            return 3 * numberOfPoints;
        }

        public int GetVectorEndIndex(int numberOfPoints)
        {
            // Ends at 4n, 400 for 100 points, the highest index that any of the three register
            // maps returns.
            return (4 * numberOfPoints);
        }
    }
}
