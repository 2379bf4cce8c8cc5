/*
 * Maps the channel-independent register names of IIcc4CPwmRegisters to the channel 0 members of
 * EIcc4CRegisters, so the transporter picks one map and then uses the same property names for any
 * channel. It also gives where a vector pattern sits in the shared pattern memory. For channel 0,
 * the pattern starts at offset 0 and ends after numberOfPoints samples.
 */
using ICC4cPwmSdk.Dtos;

namespace ICC4cPwmSdk.Device.Registers
{
    public class Channel0Registers : AbstractChannelRegisters, IIcc4CPwmRegisters
    {

        protected override EChannel Channel => EChannel.Channel0;
        
        #region Base Registers
        public EIcc4CRegisters InputSignalStageSystem => EIcc4CRegisters.InputSignalStageSystemChannel0;
        public EIcc4CRegisters InputStageStaticInputId => EIcc4CRegisters.InputStageStaticInputIdChannel0;
        public EIcc4CRegisters InputStageStaticInputCurrent => EIcc4CRegisters.InputStageStaticInputCurrentChannel0;

        public EIcc4CRegisters InputStageVectorPatternId => EIcc4CRegisters.InputStageVectorPatternIdChannel0;

        public EIcc4CRegisters InputStageVectorPatternUnitType =>
            EIcc4CRegisters.InputStageVectorPatternUnitTypeChannel0;


        public EIcc4CRegisters InputStageVectorPatternRun => EIcc4CRegisters.InputStageVectorPatternRunChannel0;

        public EIcc4CRegisters InputStageVectorPatternStartIndex =>
            EIcc4CRegisters.InputStageVectorPatternStartIndexChannel0;

        public EIcc4CRegisters InputStageVectorPatternEndIndex =>
            EIcc4CRegisters.InputStageVectorPatternEndIndexChannel0;

        public EIcc4CRegisters InputStageVectorPatternSampleRate =>
            EIcc4CRegisters.InputStageVectorPatternSampleRateChannel0;

        public EIcc4CRegisters InputStageVectorPatternMinimumSamplingRate =>
            EIcc4CRegisters.InputStageVectorPatternMinimumSamplingRateChannel0;

        public EIcc4CRegisters InputStageVectorPatternMaximumSamplingRate =>
            EIcc4CRegisters.InputStageVectorPatternMaximumSamplingRateChannel0;

        public EIcc4CRegisters InputStageVectorPatternCycles =>
            EIcc4CRegisters.InputStageVectorPatternCyclesChannel0;

        public EIcc4CRegisters InputStageVectorPatternExternalTrigger =>
            EIcc4CRegisters.InputStageVectorPatternExternalTriggerChannel0;

        /// <summary>
        /// Unlike the other members, this device-type register carries no Channel0 suffix.
        /// GetConnectedDeviceTypes reads it as channel 0's entry.
        /// </summary>
        public EIcc4CRegisters ConnectedDeviceType => EIcc4CRegisters.DeviceType0;

        public EIcc4CRegisters InputStageSignalGeneratorId => EIcc4CRegisters.InputStageSignalGeneratorIdChannel0;

        public EIcc4CRegisters InputConditioningOffsetAndScaleGain => EIcc4CRegisters.InputConditioningOffsetAndScaleGainChannel0;
        public EIcc4CRegisters InputConditioningOffsetAndScaleOffset => EIcc4CRegisters.InputConditioningOffsetAndScaleOffsetChannel0;
        /// <summary>
        /// The number of points is not used here. The transporter adds only requiredStartIndex and
        /// each chunk's byte offset to this base.
        /// </summary>
        public int GetVpmMemoryIndex(int numberOfPoints)
        {
            return 0; // When running a single vpm in channel, it started from index 0
        }

        public int GetVectorStartIndex(int numberOfPoints)
        {
            return 0; // When we run single vpm in channel, vpm start from 0 index
        }
        /// <summary>
        /// With 25 points and requiredStartIndex 100, the transporter writes 125 as the end index.
        /// </summary>
        public int GetVectorEndIndex(int numberOfPoints)
        {
            return numberOfPoints;
        }
        #endregion
    }
}
