/*
 * Same names as MemoryActivePart, but a distinct type needing casts.
 */
namespace NeoAPI
{
    public enum MemoryPartSelector
    {
        Part_1, 
        Part_2, 
        Part_3, 
        Part_4, 
    }
}
