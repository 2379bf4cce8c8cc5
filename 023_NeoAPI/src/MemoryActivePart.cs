/*
 * Part_1 is 0, so each Part_N holds N minus 1.
 */
namespace NeoAPI
{
    public enum MemoryActivePart
    {
        Part_1, 
        Part_2, 
        Part_3, 
        Part_4, 
    }
}
