/*
 * RAW is 0 and the default; Jpeg is 1.
 */
namespace NeoAPI
{
    public enum NeoImageCompression
    {
        RAW, 
        Jpeg, 
    }
}
