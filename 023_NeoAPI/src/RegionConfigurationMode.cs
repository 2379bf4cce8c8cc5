/*
 * NonOverlapping is 0 and the default; Overlapping is 1.
 */
namespace NeoAPI
{
    public enum RegionConfigurationMode
    {
        NonOverlapping, 
        Overlapping, 
    }
}
