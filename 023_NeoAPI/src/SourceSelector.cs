/*
 * All takes 0, so SourceN is N plus 1.
 */
namespace NeoAPI
{
    public enum SourceSelector
    {
        All, 
        Source0, 
        Source1, 
        Source2, 
    }
}
