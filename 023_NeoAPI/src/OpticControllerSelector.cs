/*
 * OpticController0 is 0 and OpticController1 is 1, matching their suffixes.
 */
namespace NeoAPI
{
    public enum OpticControllerSelector
    {
        OpticController0, 
        OpticController1, 
    }
}
