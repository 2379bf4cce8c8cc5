/*
 * Channel 2 counterpart of the channel 1 map: each property returns the Channel2 member of
 * EIcc4CRegisters, and the index methods place channel 2's vector data directly after channel 1's.
 * IsCorrectChannel returns true only for EChannel.Channel2.
 */
using ICC4cPwmSdk.Dtos;

namespace ICC4cPwmSdk.Device.Registers
{
    public class Channel2Registers : AbstractChannelRegisters, IIcc4CPwmRegisters
    {
        protected override EChannel Channel
        {
            get { return EChannel.Channel2; }
        }

        public EIcc4CRegisters InputSignalStageSystem => EIcc4CRegisters.InputSignalStageSystemChannel2;
        public EIcc4CRegisters InputStageStaticInputId => EIcc4CRegisters.InputStageStaticInputIdChannel2;
        public EIcc4CRegisters InputStageStaticInputCurrent => EIcc4CRegisters.InputStageStaticInputCurrentChannel2;

        public EIcc4CRegisters InputStageVectorPatternId => EIcc4CRegisters.InputStageVectorPatternIdChannel2;
        public EIcc4CRegisters InputStageVectorPatternUnitType => EIcc4CRegisters.InputStageVectorPatternUnitTypeChannel2;
        public EIcc4CRegisters InputStageVectorPatternRun => EIcc4CRegisters.InputStageVectorPatternRunChannel2;
        public EIcc4CRegisters InputStageVectorPatternStartIndex => EIcc4CRegisters.InputStageVectorPatternStartIndexChannel2;
        public EIcc4CRegisters InputStageVectorPatternEndIndex => EIcc4CRegisters.InputStageVectorPatternEndIndexChannel2;
        public EIcc4CRegisters InputStageVectorPatternSampleRate => EIcc4CRegisters.InputStageVectorPatternSampleRateChannel2;
        public EIcc4CRegisters InputStageVectorPatternMinimumSamplingRate => EIcc4CRegisters.InputStageVectorPatternMinimumSamplingRateChannel2;
        public EIcc4CRegisters InputStageVectorPatternMaximumSamplingRate => EIcc4CRegisters.InputStageVectorPatternMaximumSamplingRateChannel2;
        public EIcc4CRegisters InputStageVectorPatternCycles => EIcc4CRegisters.InputStageVectorPatternCyclesChannel2;
        public EIcc4CRegisters InputStageVectorPatternExternalTrigger => EIcc4CRegisters.InputStageVectorPatternExternalTriggerChannel2;

        /// <summary>
        /// The device type comes from DeviceType2 rather than from a member with a Channel2 suffix.
        /// </summary>
        public EIcc4CRegisters ConnectedDeviceType => EIcc4CRegisters.DeviceType2;
        public EIcc4CRegisters InputStageSignalGeneratorId => EIcc4CRegisters.InputStageSignalGeneratorIdChannel2;
        public EIcc4CRegisters InputConditioningOffsetAndScaleGain => EIcc4CRegisters.InputConditioningOffsetAndScaleGainChannel2;
        public EIcc4CRegisters InputConditioningOffsetAndScaleOffset => EIcc4CRegisters.InputConditioningOffsetAndScaleOffsetChannel2;

        /// <summary>
        /// Twice the four-per-point size, so 100 points give 2 * 400 = 800; very large point counts
        /// make this product overflow int.
        /// </summary>
        public int GetVpmMemoryIndex(int numberOfPoints)
        {
            return 2 * (numberOfPoints * 4);
        }

        /// <summary>
        /// Starts at 2n, the value Channel1Registers returns as its end; 100 points give 200.
        /// </summary>
        public int GetVectorStartIndex(int numberOfPoints)
        {
            return 2 * numberOfPoints;
        }

        /// <summary>
        /// Ends at 3n, matching Channel3Registers' start; 100 points give 300, a span of exactly n.
        /// </summary>
        public int GetVectorEndIndex(int numberOfPoints)
        {
            return (3 * numberOfPoints);
        }
    }
}
