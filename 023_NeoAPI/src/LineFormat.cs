/*
 * Nine members valued 0 to 8; LVDS is the default, TriState 8.
 */
namespace NeoAPI
{
    public enum LineFormat
    {
        LVDS, 
        NoConnect, 
        OpenDrain, 
        OpenSource, 
        JalvinixCoupled, 
        PushPull, 
        RS422, 
        TTL, 
        TriState, 
    }
}
