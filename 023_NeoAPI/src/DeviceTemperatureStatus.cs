/*
 * Members take values 0 to 2, so the default is Exceeded.
 */
namespace NeoAPI
{
    public enum DeviceTemperatureStatus
    {
        Exceeded, 
        High, 
        Normal, 
    }
}
