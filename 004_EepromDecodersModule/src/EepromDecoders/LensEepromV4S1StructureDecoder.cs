/*
 * Decodes lens EEPROM images whose version is 4 and subversion 1. A fixed table of named bit
 * fields forms the header, and temperature series follow it; each measurement point holds a focal
 * power and a feedback signal. IsSupported reads only the Version and SubVersion fields from the
 * preprocessed bits. DecodeEeprom decodes the header, takes the series count from it, and passes
 * that count to DecodeTemperatureSeries to decode the series.
 */
namespace EepromDecodersModule.EepromDecoders;

using System.Collections;
using Dto;

public class LensEepromV4S1StructureDecoder : AbstractLensEepromDecoder
{
    /// <summary>
    /// Header layout built for each instance; each entry gives a name, start bit, bit length, value
    /// type and a conversion applied to the raw value.
    /// </summary>
    private readonly List<EepromValue> EepromHeader;

    /// <summary>
    /// true is passed as the base's littleEndian flag; 278 is 274 + 4, the first bit after the
    /// 4-bit "Number of series" field, so temperature series begin right after the header.
    /// </summary>
    public LensEepromV4S1StructureDecoder() : base(true, 278)
    {
        // Version and SubVersion copy the inherited descriptors so the header uses the same
        // positions that IsSupported checks. Worked conversions: "Min operating temperature" raw
        // 120 gives 20; "Operation temperature" raw 350 gives 350 / 10 − 10 = 25.0; "Number of
        // series" stores the count minus one, so raw 0 means 1 series and the 4 bits allow up to
        // 16. Bits 271 to 273 lie outside every entry.
        EepromHeader = new List<EepromValue>
        {
            new("Version CRC", 0, 8, EValueType.Uint16, value => value, null),
            // Version
            new(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType, Version.Func, null),
            // SubVersion
            new(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength, SubVersion.ValueType, SubVersion.Func,
                null),
            new("DataCRC", 24, 16, EValueType.Uint16, value => value, null),
            new("DataAddress", 40, 8, EValueType.Uint16, value => value, null),
            new("Serial number", 48, 64, EValueType.String, value => value, null),
            // Part Configuration
            new("Part configuration", 112, 8, EValueType.Uint16, value => value, null),
            new("Part Configuration Version", 120, 8, EValueType.Uint16, value => value, null),
            // General Calibration Parameters
            new("Max positive current", 128, 9, EValueType.Uint16, value => value, null),
            new("Max negative current", 137, 9, EValueType.Uint16, value => value, null),
            new("Absolute max positive current", 146, 9, EValueType.Uint16, value => value, null),
            new("Absolute max negative current", 155, 9, EValueType.Uint16, value => value, null),
            new("Max damage temperature", 164, 7, EValueType.Uint16, value => value, null),
            new("Min operating temperature", 171, 8, EValueType.Uint16, value => (ushort)value - 100, null),
            new("Operation temperature", 179, 10, EValueType.Uint16, value => (float)((ushort)value / 10.0 - 10.0),
                null),
            new("Temperature compensation offset", 189, 16, EValueType.Uint16,
                value => (float)((ushort)value * 50.0 - 1000000), null),
            new("Temperature compensation slope", 205, 16, EValueType.Uint16,
                value => (float)((ushort)value / 100000.0 - 0.300d), null),
            new("Min optical feedback", 221, 25, EValueType.Uint32, value => value, null),
            new("Max optical feedback", 246, 25, EValueType.Uint32, value => value, null),
            // Measurements Series
            new("Number of series", 274, 4, EValueType.Uint16, value => (ushort)value + 1, null)
        };
    }

    /// <summary>
    /// The focal power and feedback signal positions come from MeasurementSeriesPointV4; the
    /// returned offset grows by 16 + 25 = 41 bits per point.
    /// </summary>
    protected override int DecodeMeasurementSeriesPoint(int seriesOffset, int pointOffset, BitArray bits, TemperatureSeries temperatureSeries)
    {
        var measurementSeriesPointV4 = new MeasurementSeriesPointV4(TemperatureSeriesStartIndex + seriesOffset, pointOffset);
        DecodeValue(bits, measurementSeriesPointV4.FocalPower);
        DecodeValue(bits, measurementSeriesPointV4.FeedbackSignal);
        temperatureSeries.MeasurementSeriesPoints.Add(new List<EepromValue>
        {
            measurementSeriesPointV4.FocalPower,
            measurementSeriesPointV4.FeedbackSignal
        });
        pointOffset += measurementSeriesPointV4.FeedbackSignal.BitLength + measurementSeriesPointV4.FocalPower.BitLength;
        return pointOffset;
    }

    public override bool IsSupported(byte[] bytes)
    {
        // DecodeValue stores each result in the inherited Version and SubVersion descriptors, and
        // GetValue below reads it back.
        BitArray bits = PreprocessByteArray(bytes);
        DecodeValue(bits, Version);
        DecodeValue(bits, SubVersion);
        
        var version = (ushort)Version.GetValue();
        var subVersion = (ushort)SubVersion.GetValue();
        const ushort v4 = 4;
        const ushort s1 = 1;
        // Only the exact pair 4 and 1 is accepted; any other version or subversion returns false.
        return version == v4 && subVersion == s1;
    }

    public override LensEepromStructure DecodeEeprom(byte[] bytes)
    {
        List<EepromValue> eepromKeyValues = DecodeEepromKeyValues(bytes, EepromHeader);
        // Single throws if no entry, or more than one, has this name; the value already includes
        // the +1 from the header's conversion.
        var seriesCount = eepromKeyValues.Single(eepromValue => eepromValue.Name.Equals("Number of series")).GetValue();
        var temperatureSeries = DecodeTemperatureSeries(bytes, (int) seriesCount, 10, 5);
        return new LensEepromStructure(eepromKeyValues, temperatureSeries);
    }

    /// <summary>
    /// Returns only the decoded header fields, without decoding any temperature series.
    /// </summary>
    public override List<EepromValue> DecodeEepromHeader(byte[] bytes)
    {
        return DecodeEepromKeyValues(bytes, EepromHeader);
    }
}
