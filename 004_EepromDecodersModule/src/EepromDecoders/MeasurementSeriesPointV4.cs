/*
 * Builds the descriptors for one version 4 measurement point: a 16-bit focal power at bit +15 and
 * a 25-bit feedback signal at bit +31, both counted from the point's start.
 */
namespace EepromDecodersModule.EepromDecoders;

using Dto;

public class MeasurementSeriesPointV4 {
    public EepromValue FocalPower { get; set; }
    public EepromValue FeedbackSignal { get; set; }

    public MeasurementSeriesPointV4(int seriesStartIndex, int pointOffset)
    {
        // Raw 24000 gives 24000 / 1200 − 18 = 2.0.
        FocalPower = new EepromValue("Focal power", seriesStartIndex + pointOffset + 15, 16, EValueType.Uint16,
            value => (float)((ushort)value / 1200.0 - 18.0), null);
        // The value is divided by 26 as a float, so raw 2600 gives 100.
        FeedbackSignal = new EepromValue("Feedback signal", seriesStartIndex + pointOffset + 31, 25, EValueType.Uint32,
            value => (float)(int)value / 26, null);
    }
}
