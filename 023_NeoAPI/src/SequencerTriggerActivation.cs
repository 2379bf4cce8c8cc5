/*
 * AnyEdge is 0 and the default; RisingEdge, the last member, is 4.
 */
namespace NeoAPI
{
    public enum SequencerTriggerActivation
    {
        AnyEdge, 
        FallingEdge, 
        LevelHigh, 
        LevelLow, 
        RisingEdge, 
    }
}
