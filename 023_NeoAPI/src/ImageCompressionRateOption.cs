/*
 * FixBitrate is 0 and the default; FixQuality is 1.
 */
namespace NeoAPI
{
    public enum ImageCompressionRateOption
    {
        FixBitrate, 
        FixQuality, 
    }
}
