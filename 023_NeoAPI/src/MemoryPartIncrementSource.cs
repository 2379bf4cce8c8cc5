/*
 * Line1 is 0 and the default; Software is 1.
 */
namespace NeoAPI
{
    public enum MemoryPartIncrementSource
    {
        Line1, 
        Software, 
    }
}
