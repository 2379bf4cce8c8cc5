/*
 * Holds the minimum and maximum focal power read from a decoded parameter block.
 */
namespace EepromDecodersModule.EepromDecoders;

public class FocalPowerLimits
{
    public FocalPowerLimits(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public float Min { get; set; }

    public float Max { get; set; }
}
