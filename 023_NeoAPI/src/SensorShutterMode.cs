/*
 * Global is 0 and the default; GlobalReset 1, Rolling 2.
 */
namespace NeoAPI
{
    public enum SensorShutterMode
    {
        Global, 
        GlobalReset, 
        Rolling, 
    }
}
