/*
 * Pixel0 is 0 and Pixel1 is 1, matching their suffixes.
 */
namespace NeoAPI
{
    public enum ShadingSelector
    {
        Pixel0, 
        Pixel1, 
    }
}
