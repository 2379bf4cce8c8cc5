/*
 * Defines the two fields of one measurement point in a version 2 temperature series: a 12-bit
 * focal power followed at once by a 16-bit current. Each field's start is the series start plus
 * the point offset plus a 14-bit series header.
 */
using EepromDecodersModule.Dto;
using System;

namespace EepromDecodersModule.EepromDecoders;

public class MeasurementSeriesPointV2
{
    private const int TemperatureSeriesHeaderLength = 14;

    public MeasurementSeriesPointV2(int seriesStartIndex, int pointOffset)
    {
        // Scaled as raw / 200 - 5, so raw 1000 gives 0.0 and raw 0 gives -5.0.
        FocalPower = new EepromValue(name: "Focal power",
            startIndex: seriesStartIndex + pointOffset + TemperatureSeriesHeaderLength,
            bitLength: 12,
            valueType: EValueType.Uint16,
            func: (value) => (float)((UInt16)value / 200.0 - 5.0));
        // Starts right after the 12 focal-power bits and is scaled as raw / 100, so raw 12345
        // gives 123.45.
        Current = new EepromValue(name: "Current",
            startIndex: seriesStartIndex + pointOffset + TemperatureSeriesHeaderLength + 12,
            bitLength: 16,
            valueType: EValueType.Uint16,
            func: (value) => (float)((UInt16)value / 100.0));
    }
    public EepromValue FocalPower { get; set; }
    public EepromValue Current { get; set; }

   
}
