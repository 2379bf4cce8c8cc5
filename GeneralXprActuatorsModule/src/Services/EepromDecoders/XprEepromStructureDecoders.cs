using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using EepromDecodersModule.Dto;
using EepromDecodersModule.EepromDecoders;

namespace GeneralXprActuatorsModule.Services.EepromDecoders
{
    /// <summary>
    /// Decodes one layout of the XPR actuator EEPROM.
    /// </summary>
    public interface IXprEepromStructureDecoder
    {
        bool IsSupported(byte[] bytes);

        XprEepromStructure DecodeEeprom(byte[] bytes);
    }

    /// <summary>
    /// The version 14 layout of the XPR actuator EEPROM (8 KiB). The header is the family's EEPROM header: byte 0 the
    /// CRC-8 of bytes 1-2, bytes 1-2 the version (high 10 bits) and sub-version (low 6 bits), bytes 3-4 the CRC-16 of the
    /// data (bytes 5 up to the maker's block), all big-endian. The maker's block starts at 0x1164 (the product serial
    /// number the XPR driver SDK reads), its values at 4461-4477 as the XPR widgets read them. The channel parameters and
    /// edge tables of the TI common actuator interface have no layout in this repository: those lists stay empty.
    /// </summary>
    public class XprEepromStructureDecodersV14 : AbstractEepromDecoder, IXprEepromStructureDecoder
    {
        public const int Version = 14;
        public const int EepromSize = 0x2000;
        public const int HeaderLength = 5;
        public const int VelrolioDataIndex = 0x1164;
        private const int VelrolioDataEnd = 4478;

        private readonly int? _subVersion;

        /// <summary>
        /// Takes every sub-version of version 14.
        /// </summary>
        public XprEepromStructureDecodersV14() : this(null)
        {
        }

        protected XprEepromStructureDecodersV14(int? subVersion) : base(false)
        {
            _subVersion = subVersion;
        }

        public override bool IsSupported(byte[] bytes)
        {
            if (bytes == null || bytes.Length < VelrolioDataEnd)
                return false;
            var packedVersion = bytes[1] << 8 | bytes[2];
            return packedVersion >> 6 == Version && (_subVersion == null || (packedVersion & 0x3F) == _subVersion);
        }

        public XprEepromStructure DecodeEeprom(byte[] bytes)
        {
            var header = DecodeEepromKeyValues(bytes,
            [
                Value("Version CRC", 0, 8, value => value),
                new EepromValue("Version", 8, 10, EValueType.Uint16, value => (int)(ushort)value),
                new EepromValue("Sub-version", 18, 6, EValueType.Uint16, value => (int)(ushort)value),
                Value("Data CRC", 3, 16, value => value)
            ]);
            var velrolioData = DecodeEepromKeyValues(bytes,
            [
                new EepromValue("Serial number", VelrolioDataIndex * 8, 64, EValueType.String, value => ((string)value).TrimEnd('\0')),
                Value("Nominal T75 transition time", 4461, 8, value => (500 + 10 * value) / 1000.0f),
                Value("Nominal displacement (mm)", 4462, 8, value => 0.005f * value),
                .. AxisValues(0, 4466),
                .. AxisValues(1, 4472)
            ]);
            return new XprEepromStructure(
                new TiCommonActuatorInterfaceStructure(header, new List<List<EepromValue>>(), new List<AwgEdgeTable>()),
                new VelrolioData(velrolioData)) { Image = bytes };
        }

        /// <summary>
        /// Sensitivity and quality factor are stored big-endian, the resonance frequency little-endian.
        /// </summary>
        private static IEnumerable<EepromValue> AxisValues(int axis, int index) =>
        [
            Value($"Sensitivity (SAM) axis {axis}", index, 16, value => 0.001f * value),
            Value($"Resonance frequency axis {axis} (Hz)", index + 2, 16, value => 0.004f * BinaryPrimitives.ReverseEndianness(value)),
            Value($"Q factor axis {axis}", index + 4, 16, value => 0.01f * value)
        ];

        private static EepromValue Value(string name, int byteIndex, int bitLength, Func<ushort, object> convert) =>
            new(name, byteIndex * 8, bitLength, EValueType.Uint16, value => convert((ushort)value));
    }

    public class XprEepromStructureDecoderV14S0 : XprEepromStructureDecodersV14
    {
        public XprEepromStructureDecoderV14S0() : base(0)
        {
        }
    }

    public class XprEepromStructureDecoderV14S1 : XprEepromStructureDecodersV14
    {
        public XprEepromStructureDecoderV14S1() : base(1)
        {
        }
    }

    public class XprEepromStructureDecoderV14S4 : XprEepromStructureDecodersV14
    {
        public XprEepromStructureDecoderV14S4() : base(4)
        {
        }
    }
}
