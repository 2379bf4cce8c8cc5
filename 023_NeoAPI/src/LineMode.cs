/*
 * Input is 0 and the default; Output is 1.
 */
namespace NeoAPI
{
    public enum LineMode
    {
        Input, 
        Output, 
    }
}
