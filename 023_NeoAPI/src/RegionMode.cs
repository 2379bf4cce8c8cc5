/*
 * Off maps to 0, the default; On maps to 1.
 */
namespace NeoAPI
{
    public enum RegionMode
    {
        Off, 
        On, 
    }
}
