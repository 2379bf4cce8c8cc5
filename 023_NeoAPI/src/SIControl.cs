/*
 * StreamDisabled is 0 and the default; StreamEnabled is 1.
 */
namespace NeoAPI
{
    public enum SIControl
    {
        StreamDisabled, 
        StreamEnabled, 
    }
}
