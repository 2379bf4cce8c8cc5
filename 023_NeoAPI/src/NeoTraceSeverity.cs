/*
 * All 0, Info 1, Warning 2, Error 3, in declared order.
 */
namespace NeoAPI
{
    public enum NeoTraceSeverity
    {
        All, 
        Info, 
        Warning, 
        Error, 
    }
}
