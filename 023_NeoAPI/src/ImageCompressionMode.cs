/*
 * Off is 3; the default value 0 is H264.
 */
namespace NeoAPI
{
    public enum ImageCompressionMode
    {
        H264, 
        JPEG, 
        JPEG2000, 
        Off, 
    }
}
