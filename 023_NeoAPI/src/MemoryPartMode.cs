/*
 * Cyclic is 0 and the default; Once is 1.
 */
namespace NeoAPI
{
    public enum MemoryPartMode
    {
        Cyclic, 
        Once, 
    }
}
