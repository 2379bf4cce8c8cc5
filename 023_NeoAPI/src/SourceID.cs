/*
 * Sensor1 is 0 and Sensor2 is 1, one below their suffixes.
 */
namespace NeoAPI
{
    public enum SourceID
    {
        Sensor1, 
        Sensor2, 
    }
}
