/*
 * Lens diameter choices: two fixed millimetre sizes plus a Custom option.
 */
namespace FaceDetectionSetup.Mvvm.Models
{
    public enum ELensDiameter
    {
        FiftyMm,
        SeventyFiveMm,
        Custom,
    }
}
