/*
 * Blue 0, Green 1, Luminance 2, Red 3; Blue is the default.
 */
namespace NeoAPI
{
    public enum LUTSelector
    {
        Blue, 
        Green, 
        Luminance, 
        Red, 
    }
}
