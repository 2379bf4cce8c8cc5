/*
 * Off is 0 and the default value, On is 1, Once is 2.
 */
namespace NeoAPI
{
    public enum EventNotification
    {
        Off, 
        On, 
        Once, 
    }
}
