/*
 * Locates the two 24-bit fields of one calibration point, current and then focal power, after a
 * fixed 32-bit series header, and scales their raw values.
 */
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders;

    public class MeasurementSeriesPointV16
    {
        private const int TemperatureSeriesHeaderLength = 32;
        public MeasurementSeriesPointV16(int seriesStartIndex, int pointOffset)
        {
            // Raw 8,400,000 gives 8,400,000 / 4000 − 2000 = 100. Focal power divides by 40000 and
            // subtracts 200, so 8,000,000 gives 0.
            Current = new EepromValue("Current", seriesStartIndex + pointOffset + TemperatureSeriesHeaderLength, 24, EValueType.Uint24, value => (float)((uint)value / 4000.0 - 2000));
            FocalPower = new EepromValue("Focal power", seriesStartIndex + pointOffset + TemperatureSeriesHeaderLength + 24, 24, EValueType.Uint24, value => (float)((uint)value / 40000.0 - 200));
        }

        public EepromValue FocalPower { get; set; }
        public EepromValue Current { get; set; }
    }
