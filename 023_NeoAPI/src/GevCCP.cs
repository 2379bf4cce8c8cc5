/*
 * Four members valued 0 to 3; ControlAccess is the default value.
 */
namespace NeoAPI
{
    public enum GevCCP
    {
        ControlAccess, 
        ControlAccessSwitchoverActive, 
        ExclusiveAccess, 
        OpenAccess, 
    }
}
