/*
 * Decodes version 6 subversion 1 lens EEPROM images. Its header adds a 2-bit Hall sensor range,
 * widens the current limits to 10 bits, and leaves out the temperature calibration and optical
 * feedback fields. Temperature series start at bit 196, and each measurement point is decoded by
 * AbstractLensEepromV6StructureDecoder. IsSupported and DecodeEeprom work the same way as in the
 * version 4 decoder.
 */
namespace EepromDecodersModule.EepromDecoders;

using System.Collections;
using Dto;

public class LensEepromV6S1StructureDecoder : AbstractLensEepromV6StructureDecoder
{
    /// <summary>
    /// Static and shared by every instance; reading Version and SubVersion in a static initializer
    /// means those base members are static too. "Min operating temperature" raw 100 gives 0, and
    /// "Number of series" raw 3 gives 4 series. Bits 185 to 191 lie outside every entry.
    /// </summary>
    private static readonly List<EepromValue> EepromHeader =
    [
        new("Version CRC", 0, 8, EValueType.Uint16, value => value, null),
        // Version
        new(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType, Version.Func, null),
        // SubVersion
        new(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength, SubVersion.ValueType, SubVersion.Func, null),
        new("DataCRC", 24, 16, EValueType.Uint16, value => value, null),
        new("DataAddress", 40, 8, EValueType.Uint16, value => value, null),
        new("Serial number", 48, 64, EValueType.String, value => value, null),
        // Part Configuration
        new("Part configuration", 112, 8, EValueType.Uint16, value => value, null),
        new("Part Configuration Version", 120, 8, EValueType.Uint16, value => value, null),
        new("Hall sensor range", 128, 2, EValueType.Uint16, value => value, null),
        new("Max positive current", 130, 10, EValueType.Uint16, value => value, null),
        new("Max negative current", 140, 10, EValueType.Uint16, value => value, null),
        new("Absolute max positive current", 150, 10, EValueType.Uint16, value => value, null),
        new("Absolute max negative current", 160, 10, EValueType.Uint16, value => value, null),
        new("Max damage temperature", 170, 7, EValueType.Uint16, value => value, null),
        new("Min operating temperature", 177, 8, EValueType.Uint16, value => (ushort)value - 100, null),
        // Measurements Series
        new("Number of series", 192, 4, EValueType.Uint16, value => (ushort)value + 1, null)
    ];

    /// <summary>
    /// 196 is 192 + 4, the first bit after "Number of series"; true selects little-endian in the
    /// base.
    /// </summary>
    public LensEepromV6S1StructureDecoder() : base(true, 196) { }

    public override bool IsSupported(byte[] bytes)
    {
        BitArray bits = PreprocessByteArray(bytes);
        DecodeValue(bits, Version);
        DecodeValue(bits, SubVersion);
        
        var version = (ushort)Version.GetValue();
        var subVersion = (ushort)SubVersion.GetValue();
        // Despite the constant's name, its value is 6; the image must report version 6 and
        // subversion 1.
        const ushort v4 = 6;
        const ushort s1 = 1;
        return version == v4 && subVersion == s1;
    }

    public override LensEepromStructure DecodeEeprom(byte[] bytes)
    {
        List<EepromValue> eepromKeyValues = DecodeEepromKeyValues(bytes, EepromHeader);
        // Single throws unless exactly one header entry has this name; the count already has the
        // +1 applied.
        var seriesCount = eepromKeyValues.Single(eepromValue => eepromValue.Name.Equals("Number of series")).GetValue();
        var temperatureSeries = DecodeTemperatureSeries(bytes, (int) seriesCount, 10, 5);
        return new LensEepromStructure(eepromKeyValues, temperatureSeries);
    }

    public override List<EepromValue> DecodeEepromHeader(byte[] bytes)
    {
        return DecodeEepromKeyValues(bytes, EepromHeader);
    }
}
