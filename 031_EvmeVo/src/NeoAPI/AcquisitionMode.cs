/*
 * Camera acquisition modes with explicit integer values 0 to 2.
 */
namespace NeoAPI
{
    public enum AcquisitionMode
    {
        Continuous = 0,
        MultiFrame = 1,
        SingleFrame = 2,
    }
}
