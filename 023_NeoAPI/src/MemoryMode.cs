/*
 * Off is 3; the default is Active, value 0.
 */
namespace NeoAPI
{
    public enum MemoryMode
    {
        Active, 
        Burst, 
        Config, 
        Off, 
    }
}
