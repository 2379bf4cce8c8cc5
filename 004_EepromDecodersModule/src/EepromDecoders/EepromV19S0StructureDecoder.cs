/*
 * Decodes a version 19 EEPROM image into an EepromV19S0Structure by reading named bit fields
 * through the inherited DecodeEepromKeyValues. IsSupported reads only the 10-bit Version field and
 * accepts the image when it equals 19. DecodeEeprom reads the fixed header and takes the data
 * section byte address from it. It then decodes the data section header at that address and uses
 * the block addresses and count found there to lay out the parameter block and each calibration
 * block. Those layouts are built per call because their bit offsets depend on addresses read from
 * the image.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EepromDecodersModule.Dto;
using GeneralModuleCore.Dtos;

namespace EepromDecodersModule.EepromDecoders;

public class EepromV19S0StructureDecoder : AbstractEepromDecoder, IEepromV19S0StructureDecoder
{
    /// <summary>
    /// Version sits at bits 8 to 17 and SubVersion at bits 18 to 23, right after the 8-bit version
    /// CRC. Version is kept as its own field so IsSupported can decode it alone, and the header
    /// copies both so its entries match by name.
    /// </summary>
    private static readonly EepromValue Version =
        new EepromValue("Version", 8, 10, EValueType.Uint16, value => value);

    private static readonly EepromValue SubVersion =
        new EepromValue("SubVersion", 18, 6, EValueType.Uint16, value => value);

    /// <summary>
    /// Fixed header layout. Each entry gives a name, a starting bit, a bit length, a value type and
    /// a lambda that maps the raw value. Offsets are in bits, so the serial number occupies bytes 5
    /// to 12 (bits 40 to 103). The production timestamp is read as seconds from the Unix epoch and
    /// returned as an invariant-culture string.
    /// </summary>
    private static readonly List<EepromValue> EepromHeader = new List<EepromValue>
    {
        new EepromValue("CRC version block", 0, 8, EValueType.Uint16, value => value),
        new EepromValue(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType, Version.Func),
        new EepromValue(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength, SubVersion.ValueType,
            SubVersion.Func),
        new EepromValue("CRC header section", 24, 16, EValueType.Uint16, value => value),
        new EepromValue("Serial number", 40, 64, EValueType.String, value => value),
        new EepromValue("Part number", 104, 24, EValueType.UInt, value => value),
        new EepromValue("Part configuration", 128, 8, EValueType.Uint16, value => value),
        new EepromValue("Product version", 136, 8, EValueType.Uint16, value => value),
        new EepromValue("Data section address", 144, 16, EValueType.Int, value => value),
        new EepromValue("Data section length", 160, 16, EValueType.Int, value => value),
        new EepromValue("Production timestamp", 224, 32, EValueType.UInt,
            value => new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds((uint) value)
                .ToString(CultureInfo.InvariantCulture))
    };
    
    /// <summary>
    /// Looked up by GetMinMaxFocalPower, so these must match the entry names in
    /// GetParameterBlockDefinition exactly.
    /// </summary>
    private const string MinFocalPower = "Min focal power";
    private const string MaxFocalPower = "Max focal power";

    public EepromV19S0StructureDecoder() : base(true)
    {
    }

    public override bool IsSupported(byte[] bytes)
    {
        var eepromKeyValues = DecodeEepromKeyValues(bytes, new List<EepromValue> {Version});
        // First throws if the decoded list holds no entry named Version.
        var versionHeader = eepromKeyValues.First(header => header.Name.Equals(Version.Name));
        var version = (ushort) versionHeader.GetValue();
        // Only the major version is checked; SubVersion is never read, so any sub version of 19 is
        // accepted.
        return version == 19;
    }

    public EepromV19S0Structure DecodeEeprom(byte[] bytes)
    {
        // The header is decoded first because the data section address is only known from it. Each
        // Single below throws InvalidOperationException if the name is missing or appears twice.
        var keyValues = DecodeEepromKeyValues(bytes, EepromHeader);
        var dataAddress = (int) keyValues.Single(eepromValue => eepromValue.Name.Equals("Data section address"))
            .GetValue();

        var dataSectionLength = (int) keyValues.Single(eepromValue => eepromValue.Name.Equals("Data section length"))
            .GetValue();

        var eepromV19S0DataSection = DecodeEepromDataSection(bytes, dataAddress, dataSectionLength);
        return new EepromV19S0Structure(keyValues, eepromV19S0DataSection);
    }

    public int GetNumberOfBytes()
    {
        // A fixed count for this layout that does not depend on the addresses read from the image.
        return 128;
    }

    private EepromV19S0Structure.EepromV19S0DataSection DecodeEepromDataSection(byte[] bytes, int dataAddress,
        int dataSectionLength)
    {
        // The data section header must be decoded before the blocks because it holds their byte
        // addresses and the calibration block count. Example: a data section address of 20 puts
        // the header's CRC at bit 160 and the block count at bit 208.
        var dataSectionHeaderDefinition = GetDataSectionHeaderDefinition(dataAddress);
        var eepromDataSection = DecodeEepromKeyValues(bytes, dataSectionHeaderDefinition);
        var parameterBlockAddress = (int) eepromDataSection
            .Single(eepromValue => eepromValue.Name.Equals("Parameter Block Address")).GetValue();

        var calibrationBlockAddress = (int) eepromDataSection
            .Single(eepromValue => eepromValue.Name.Equals("Calibration Block Address"))
            .GetValue();

        var numberOfCalibrationBlocks = (int) eepromDataSection
            .Single(eepromValue => eepromValue.Name.Equals("Number of Calibration Blocks")).GetValue();

        var eepromParameterBlock = GetParameterBlockDefinition(parameterBlockAddress);
        var decodeEepromKeyValues = DecodeEepromKeyValues(bytes, eepromParameterBlock);
        // A block count of zero yields an empty calibration list.
        var calibrationBlocks = DecodeCalibrationBlocks(bytes, calibrationBlockAddress, numberOfCalibrationBlocks);
        return new EepromV19S0Structure.EepromV19S0DataSection(eepromDataSection, decodeEepromKeyValues,
            calibrationBlocks);
    }

    private List<EepromV19S0Structure.EepromV19S0CalibrationBlock> DecodeCalibrationBlocks(byte[] bytes,
        int calibrationBlockAddress, int calibrationBlockCount)
    {
        List<EepromV19S0Structure.EepromV19S0CalibrationBlock> eepromV19S0CalibrationBlockList =
            new List<EepromV19S0Structure.EepromV19S0CalibrationBlock>();
        // Index i reads the block starting at bit calibrationBlockAddress * 8 + i * 400, so blocks
        // are consecutive 50-byte records.
        for (int calibrationBlockIndex = 0; calibrationBlockIndex < calibrationBlockCount; calibrationBlockIndex++)
        {
            var decodeEepromKeyValues = DecodeEepromKeyValues(bytes,
                GetCalibrationBlockDefinition(calibrationBlockAddress, calibrationBlockIndex));
            eepromV19S0CalibrationBlockList.Add(new EepromV19S0Structure.EepromV19S0CalibrationBlock(decodeEepromKeyValues));
        }

        return eepromV19S0CalibrationBlockList;
    }

    /// <summary>
    /// Expects a structure returned by DecodeEeprom. Single throws if the parameter block lacks
    /// either name or holds it twice. The float casts match the Float entries, whose lambdas return
    /// float.
    /// </summary>
    public FocalPowerLimits GetMinMaxFocalPower(EepromV19S0Structure decodeEeprom)
    {
        float min = (float) decodeEeprom.DataSection.ParameterBlock
            .Single(eepromValue => eepromValue.Name.Equals(MinFocalPower))
            .GetValue();

        float max = (float) decodeEeprom.DataSection.ParameterBlock
            .Single(eepromValue => eepromValue.Name.Equals(MaxFocalPower))
            .GetValue();

        return new FocalPowerLimits(min, max);
    }

    /// <summary>
    /// Each offset is the byte address times 8 plus a fixed bit offset. This gives a 7-byte header:
    /// a 16-bit CRC, two 16-bit byte addresses and an 8-bit block count.
    /// </summary>
    private List<EepromValue> GetDataSectionHeaderDefinition(int dataAddress)
    {
        List<EepromValue> list = new List<EepromValue>();
        list.Add(new EepromValue("CRC sum of data section", dataAddress * 8, 16, EValueType.Uint16,
            value => value));
        list.Add(new EepromValue("Parameter Block Address", 16 + dataAddress * 8, 16, EValueType.Int,
            value => value));
        list.Add(new EepromValue("Calibration Block Address", 32 + dataAddress * 8, 16, EValueType.Int,
            value => value));
        list.Add(new EepromValue("Number of Calibration Blocks", 48 + dataAddress * 8, 8, EValueType.Int,
            value => value));
        return list;
    }

    /// <summary>
    /// Lays out a 26-byte block. Negative current limits are stored as unsigned magnitudes and
    /// negated, so raw 500 becomes -500. Minimum operating temperature is stored with an offset of
    /// 100, so raw 60 becomes -40. Max focal power comes before min focal power.
    /// </summary>
    private List<EepromValue> GetParameterBlockDefinition(int parameterBlockAddress)
    {
        List<EepromValue> list = new List<EepromValue>();
        list.Add(new EepromValue("Max positive current", parameterBlockAddress * 8, 16, EValueType.Uint16,
            value => value));
        list.Add(new EepromValue("Max negative current", 16 + parameterBlockAddress * 8, 16, EValueType.Uint16,
            value => (-1 * (ushort) value)));
        list.Add(new EepromValue("Absolute max positive current", 32 + parameterBlockAddress * 8, 16,
            EValueType.Uint16, value => value));
        list.Add(new EepromValue("Absolute max negative current", 48 + parameterBlockAddress * 8, 16,
            EValueType.Uint16, value => -1 * (ushort) value));
        list.Add(new EepromValue("Max damage temperature", 64 + parameterBlockAddress * 8, 8, EValueType.Uint16,
            value => value));
        list.Add(new EepromValue("Min operating temperature", 72 + parameterBlockAddress * 8, 8, EValueType.Uint16,
            value => (ushort) value - 100));
        list.Add(new EepromValue("Max focal power", 80 + parameterBlockAddress * 8, 32, EValueType.Float,
            value => (float) value));
        list.Add(new EepromValue("Min focal power", 112 + parameterBlockAddress * 8, 32, EValueType.Float,
            value => (float) value));
        list.Add(new EepromValue("Max sensor value", 144 + parameterBlockAddress * 8, 32, EValueType.Float,
            value => (float) value));
        list.Add(new EepromValue("Min sensor value", 176 + parameterBlockAddress * 8, 32, EValueType.Float,
            value => (float) value));
        return list;
    }

    /// <summary>
    /// Each block is exactly 400 bits (50 bytes): a 32-bit timestamp, a 16-bit temperature and
    /// eleven 32-bit floats ending at bit 400, so the next index starts right after. Example:
    /// address 64, index 2 puts the timestamp at bit 512 + 800 = 1312.
    /// </summary>
    private List<EepromValue> GetCalibrationBlockDefinition(int calibrationBlockAddress, int calibrationBlockIndex)
    {
        List<EepromValue> list = new List<EepromValue>();
        // Seconds from the Unix epoch, converted the same way as the header's production
        // timestamp.
        list.Add(new EepromValue("Calibration Timestamp", calibrationBlockAddress * 8 + calibrationBlockIndex * 400,
            32,
            EValueType.UInt,
            value => new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds((uint) value)
                .ToString(CultureInfo.InvariantCulture)));
        // Stored in hundredths with an offset of 100: raw 12000 gives 12000 / 100 - 100 = 20.
        list.Add(new EepromValue("Temperature", 32 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 16,
            EValueType.Uint16, value => (ushort) value / 100f - 100));
        list.Add(new EepromValue("PID max output", 48 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("PID min output", 80 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("PID kp", 112 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("PID ki", 144 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("PID kd", 176 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("PID fc", 208 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("Coeff A", 240 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("Coeff B", 272 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("Coeff C", 304 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("Coeff D", 336 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        list.Add(new EepromValue("Coeff E", 368 + calibrationBlockAddress * 8 + calibrationBlockIndex * 400, 32,
            EValueType.Float, value => (float) value));
        return list;
    }
}
