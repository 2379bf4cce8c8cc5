/*
 * Builds the descriptors for one version 6 measurement point, at bit offsets +15, +31 and +47 from
 * the point's start: a 16-bit focal power, a 16-bit current, and a 10-bit Hall sensor value.
 */
namespace EepromDecodersModule.EepromDecoders;

using Dto;

public class MeasurementSeriesPointV6 {
    public EepromValue FocalPower { get; set; }
    public EepromValue Current { get; set; }
    public EepromValue HallSensorValue { get; set; }

    public MeasurementSeriesPointV6(int seriesStartIndex, int pointOffset)
    {
        FocalPower = new EepromValue("Focal power", seriesStartIndex + pointOffset + 15, 16, EValueType.Uint16,
            value => (float)((ushort)value / 1200.0 - 18.0), null);
        
        // Raw 33000 gives 33000 / 60 − 550 = 0.0, and raw 0 gives −550.
        Current = new EepromValue("Current", seriesStartIndex + pointOffset + 31, 16, EValueType.Uint16,
            value => (float)((ushort)value / 60.0 - 550.0), null);
        
        // Kept unconverted, so the result equals the 10-bit raw value, from 0 to 1023.
        HallSensorValue = new EepromValue("Hall sensor value", seriesStartIndex + pointOffset + 47, 10, EValueType.Uint16,
            value => value, null);
    }
}
