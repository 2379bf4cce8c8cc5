/*
 * Version1_1 is 0 and the default; Version2_0 is 1.
 */
namespace NeoAPI
{
    public enum GevGVCPExtendedStatusCodesSelector
    {
        Version1_1, 
        Version2_0, 
    }
}
