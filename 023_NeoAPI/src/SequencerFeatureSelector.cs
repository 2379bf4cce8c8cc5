/*
 * Sixteen members valued 0 to 15; CounterDuration is the default, DeviceSpecific 5, Width 15, and
 * reordering any member shifts those after it.
 */
namespace NeoAPI
{
    public enum SequencerFeatureSelector
    {
        CounterDuration, 
        CounterEventActivation, 
        CounterEventSource, 
        CounterResetActivation, 
        CounterResetSource, 
        DeviceSpecific, 
        ExposureMode, 
        ExposureTime, 
        Gain, 
        Height, 
        OffsetX, 
        OffsetY, 
        TriggerMode, 
        UserOutputValue, 
        UserOutputValueAll, 
        Width, 
    }
}
