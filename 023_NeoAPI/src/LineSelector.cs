/*
 * Fifteen members valued 0 to 14; CC1 is the default and Line0 is 4, not 0.
 */
namespace NeoAPI
{
    public enum LineSelector
    {
        CC1, 
        CC2, 
        CC3, 
        CC4, 
        Line0, 
        Line1, 
        Line2, 
        Line3, 
        Line4, 
        Line5, 
        Line6, 
        Line7, 
        LinkTrigger0, 
        LinkTrigger1, 
        LinkTrigger2, 
    }
}
