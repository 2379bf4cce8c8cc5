/*
 * Buffered is 0 and the default; Live is 3.
 */
namespace NeoAPI
{
    public enum ReadOutBuffering
    {
        Buffered, 
        BufferedImages16, 
        BufferedImages8, 
        Live, 
    }
}
