/*
 * Declares 52 trigger source members whose int values run from 0 to 51 by position.
 */
namespace NeoAPI
{
    public enum SequencerTriggerSource
    {
        /// <summary>
        /// AcquisitionEnd is 0, so an unset source reads AcquisitionEnd, not Off.
        /// </summary>
        AcquisitionEnd, 
        AcquisitionStart, 
        AcquisitionTrigger, 
        AcquisitionTriggerMissed, 
        Action0, 
        Action1, 
        Action2, 
        CC1, 
        CC2, 
        CC3, 
        CC4, 
        Counter0End, 
        Counter0Start, 
        Counter1End, 
        Counter1Start, 
        Counter2End, 
        Counter2Start, 
        Encoder0, 
        Encoder1, 
        Encoder2, 
        ExposureActive, 
        ExposureEnd, 
        ExposureStart, 
        FrameBurstEnd, 
        FrameBurstStart, 
        FrameEnd, 
        FrameStart, 
        FrameTrigger, 
        FrameTriggerMissed, 
        /// <summary>
        /// Line0 is 29; the digits in member names are unrelated to their values.
        /// </summary>
        Line0, 
        Line1, 
        Line2, 
        LinkTrigger0, 
        LinkTrigger1, 
        LinkTrigger2, 
        LogicBlock0, 
        LogicBlock1, 
        LogicBlock2, 
        /// <summary>
        /// Off is 38; adding or reordering any earlier member moves it and every later value.
        /// </summary>
        Off, 
        ReadOutActive, 
        SoftwareSignal0, 
        SoftwareSignal1, 
        SoftwareSignal2, 
        Timer0End, 
        Timer0Start, 
        Timer1End, 
        Timer1Start, 
        Timer2End, 
        Timer2Start, 
        UserOutput0, 
        UserOutput1, 
        /// <summary>
        /// UserOutput2 is the last member, with value 51.
        /// </summary>
        UserOutput2, 
    }
}
