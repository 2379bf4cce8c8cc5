/*
 * Declares the supported option selector as a plain enum of 56 members valued 0 to 55 by position,
 * with Action as 0 and the default.
 */
using System;

namespace NeoAPI
{
    public enum GevSupportedOptionSelector
    {
        Action, 
        CCPApplicationSocket, 
        CommandsConcatenation, 
        DiscoveryAckDelay, 
        DiscoveryAckDelayWritable, 
        DynamicLAG, 
        Event, 
        EventData, 
        ExtendedStatusCodes, 
        ExtendedStatusCodesVersion2_0, 
        HeartbeatDisable, 
        IEEE1588, 
        IPConfigurationDHCP, 
        IPConfigurationLLA, 
        IPConfigurationPersistentIP, 
        LinkSpeed, 
        ManifestTable, 
        MessageChannelSourceSocket, 
        MultiLink, 
        PAUSEFrameGeneration, 
        PAUSEFrameReception, 
        PacketResend, 
        PendingAck, 
        PrimaryApplicationSwitchover, 
        Ptp, 
        ScheduledAction, 
        SerialNumber, 
        SingleLink, 
        StandardIDMode, 
        StaticLAG, 
        /// <summary>
        /// Each stream channel block holds seven members in the same order, so a member for channel
        /// N is its channel 0 counterpart plus 7 per channel: StreamChannel0AllInTransmission is
        /// 30, StreamChannel1AllInTransmission 37, StreamChannel2AllInTransmission 44.
        /// </summary>
        StreamChannel0AllInTransmission, 
        StreamChannel0BigAndLittleEndian, 
        StreamChannel0ExtendedChunkData, 
        StreamChannel0IPReassembly, 
        StreamChannel0MultiZone, 
        StreamChannel0PacketResendDestination, 
        StreamChannel0UnconditionalStreaming, 
        StreamChannel1AllInTransmission, 
        StreamChannel1BigAndLittleEndian, 
        StreamChannel1ExtendedChunkData, 
        StreamChannel1IPReassembly, 
        StreamChannel1MultiZone, 
        StreamChannel1PacketResendDestination, 
        StreamChannel1UnconditionalStreaming, 
        StreamChannel2AllInTransmission, 
        StreamChannel2BigAndLittleEndian, 
        StreamChannel2ExtendedChunkData, 
        StreamChannel2IPReassembly, 
        StreamChannel2MultiZone, 
        StreamChannel2PacketResendDestination, 
        StreamChannel2UnconditionalStreaming, 
        /// <summary>
        /// StreamChannelSourceSocket follows the channel blocks at 51; inserting any earlier member
        /// shifts it and everything after it.
        /// </summary>
        StreamChannelSourceSocket, 
        TestData, 
        UnconditionalAction, 
        UserDefinedName, 
        /// <summary>
        /// WriteMem is the last member, with value 55.
        /// </summary>
        WriteMem, 
    }
}
