/*
 * Declares 54 line source members whose int values run from 0 to 53 by position.
 */
namespace NeoAPI
{
    public enum LineSource
    {
        /// <summary>
        /// AcquisitionActive is 0, so an unset LineSource reads AcquisitionActive rather than Off.
        /// </summary>
        AcquisitionActive, 
        AcquisitionTrigger, 
        AcquisitionTriggerMissed, 
        AcquisitionTriggerWait, 
        Counter0Active, 
        Counter1Active, 
        Counter2Active, 
        Encoder0, 
        Encoder1, 
        Encoder2, 
        ExposureActive, 
        FrameActive, 
        FrameTrigger, 
        FrameTriggerMissed, 
        FrameTriggerWait, 
        /// <summary>
        /// Line0 is 15 and Line1 is 16, unrelated to the digits in their names.
        /// </summary>
        Line0, 
        Line1, 
        LineActive, 
        LineTrigger, 
        LineTriggerMissed, 
        LineTriggerWait, 
        LogicBlock0, 
        LogicBlock1, 
        LogicBlock2, 
        /// <summary>
        /// Off sits at 24; inserting or reordering any earlier member changes this value and every
        /// later one.
        /// </summary>
        Off, 
        ReadoutActive, 
        SequencerOutput0, 
        SequencerOutput1, 
        SequencerOutput2, 
        SoftwareSignal0, 
        SoftwareSignal1, 
        SoftwareSignal2, 
        Stream0TransferActive, 
        Stream0TransferOverflow, 
        Stream0TransferPaused, 
        Stream0TransferStopped, 
        Stream0TransferStopping, 
        Stream1TransferActive, 
        Stream1TransferOverflow, 
        Stream1TransferPaused, 
        Stream1TransferStopped, 
        Stream1TransferStopping, 
        Timer0Active, 
        Timer1Active, 
        Timer2Active, 
        Timer3Active, 
        TriggerOverlapped, 
        TriggerReady, 
        TriggerSkipped, 
        UserOutput0, 
        UserOutput1, 
        UserOutput2, 
        UserOutput3, 
        /// <summary>
        /// UserOutput4 is the last member, with value 53.
        /// </summary>
        UserOutput4, 
    }
}
