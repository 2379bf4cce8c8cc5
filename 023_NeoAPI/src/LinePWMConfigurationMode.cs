/*
 * Off is 0 and the default; On is 1.
 */
namespace NeoAPI
{
    public enum LinePWMConfigurationMode
    {
        Off, 
        On, 
    }
}
