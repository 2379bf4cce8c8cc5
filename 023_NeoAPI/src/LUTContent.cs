/*
 * Gamma is 0 and the default; UserdefinedLUT is 1.
 */
namespace NeoAPI
{
    public enum LUTContent
    {
        Gamma, 
        UserdefinedLUT, 
    }
}
