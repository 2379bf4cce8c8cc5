/*
 * Off is value 0, so an unset ExposureMode reads Off.
 */
namespace NeoAPI
{
    public enum ExposureMode
    {
        Off, 
        Timed, 
        TriggerControlled, 
        TriggerWidth, 
    }
}
