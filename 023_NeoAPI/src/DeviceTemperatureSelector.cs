/*
 * Three members valued 0 to 2 by position; InHouse is the default.
 */
namespace NeoAPI
{
    public enum DeviceTemperatureSelector
    {
        InHouse, 
        Mainboard, 
        Sensor, 
    }
}
