/*
 * Four members valued 0 to 3; BaselineOptimized is the default.
 */
namespace NeoAPI
{
    public enum ImageCompressionJPEGFormatOption
    {
        BaselineOptimized, 
        BaselineStandard, 
        Lossless, 
        Progressive, 
    }
}
