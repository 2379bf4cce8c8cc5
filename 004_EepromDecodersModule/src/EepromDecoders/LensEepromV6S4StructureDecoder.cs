/*
 * Decodes a lens EEPROM image with layout version 6, subversion 4 into named values and
 * temperature series. The constructor builds a fixed table of header fields, each with a start
 * index, bit length, value type and conversion function. DecodeEeprom and DecodeEepromHeader both
 * hand this table to the base class's DecodeEepromKeyValues. DecodeEeprom also recomputes a
 * CRC-CCITT over a byte block and adds a row saying whether it matches the stored checksum.
 * IsSupported decodes only the Version and SubVersion fields to decide whether this decoder
 * applies.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.Dto;
using GeneralModuleCore.Services;

namespace EepromDecodersModule.EepromDecoders
{
    public class LensEepromV6S4StructureDecoder : AbstractLensEepromV6StructureDecoder
    {
        /// <summary>
        /// Created in the constructor and used only by DecodeEeprom for the block checksum.
        /// </summary>
        private ICrcCcittManager crcManager;

        /// <summary>
        /// Start indexes advance by bit length (24 + 16 = 40), so 2048 falls at byte 256, where
        /// DecodeEeprom copies the expected CRC bytes from.
        /// </summary>
        public const int SmartStepStartAddress = 2048;

        /// <summary>
        /// Built once per instance and shared by both decode methods.
        /// </summary>
        private readonly List<EepromValue> EepromHeader;

        /// <summary>
        /// The header fields end at bit 296 + 4 = 300, so the temperature series begin directly
        /// after them.
        /// </summary>
        public LensEepromV6S4StructureDecoder() : base(littleEndian: true, temperatureSeriesStartIndex: 300)
        {
            this.crcManager = new CrcCcittManager();
            
            // This local shadows the field until it is assigned at the end of the constructor.
            var EepromHeader = new List<EepromValue>();

            EepromHeader.Add(new EepromValue("Version CRC", 0, 8, EValueType.Uint16, value => value));
            // Reuses the base class's Version and SubVersion definitions so the header output
            // includes them.
            EepromHeader.Add(new EepromValue(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType, Version.Func));
            EepromHeader.Add(new EepromValue(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength, SubVersion.ValueType, SubVersion.Func));

            EepromHeader.Add(new EepromValue("DataCRC", 24, 16, EValueType.Uint16, value => value));
            EepromHeader.Add(new EepromValue("DataAddress", 40, 8, EValueType.Uint16, value => value));

            EepromHeader.Add(new EepromValue("Serial number", 48, 64, EValueType.Binary, value => value));

            EepromHeader.Add(new EepromValue("Part configuration", 112, 8, EValueType.Uint16, value => value));
            EepromHeader.Add(new EepromValue("Part Configuration Version", 120, 8, EValueType.Uint16, value => value));

            EepromHeader.Add(new EepromValue("Hall sensor range", 128, 2, EValueType.Uint16, value => value));
            EepromHeader.Add(new EepromValue("Max positive current", 130, 10, EValueType.Uint16, value => value));
            EepromHeader.Add(new EepromValue("Max negative current", 140, 10, EValueType.Uint16, value => value));
            EepromHeader.Add(new EepromValue("Absolute max positive current", 150, 10, EValueType.Uint16, value => value));
            EepromHeader.Add(new EepromValue("Absolute max negative current", 160, 10, EValueType.Uint16, value => value));
            EepromHeader.Add(new EepromValue("Max damage temperature", 170, 7, EValueType.Uint16, value => value));
            // Stored with an offset of 100, so a raw value of 80 yields -20.
            EepromHeader.Add(new EepromValue("Min operating temperature", 177, 8, EValueType.Uint16, value => (ushort)value - 100));

            // Example: a raw value of 250 gives 250 / 10 - 10 = 15.
            EepromHeader.Add(new EepromValue("Drift Parameter Temperature", 185, 10, EValueType.Uint16, value => (float)((ushort)value / 10.0 - 10.0)));

            // Example: a raw value of 500 gives 500 / 1250000 - 0.0004 = 0.
            EepromHeader.Add(new EepromValue("Drift Gain Tempco", 195, 10, EValueType.Uint16, value => (float)((ushort)value / 1250000.0 - 0.0004)));
            EepromHeader.Add(new EepromValue("Drift Gain 1", 205, 10, EValueType.Uint16, value => (float)((ushort)value / 100000.0)));
            EepromHeader.Add(new EepromValue("Drift Gain 2", 215, 10, EValueType.Uint16, value => (float)((ushort)value / 100000.0)));
            EepromHeader.Add(new EepromValue("Drift Gain 3", 225, 10, EValueType.Uint16, value => (float)((ushort)value / 100000.0)));
            EepromHeader.Add(new EepromValue("Drift time constant 1 up", 235, 9, EValueType.Uint16, value => (ushort)value / 20.0));
            EepromHeader.Add(new EepromValue("Drift time constant 1 down", 244, 9, EValueType.Uint16, value => (float)((ushort)value / 20.0)));
            EepromHeader.Add(new EepromValue("Drift time constant 2", 253, 9, EValueType.Uint16, value => value));
            EepromHeader.Add(new EepromValue("Drift time constant 3", 262, 9, EValueType.Uint16, value => (ushort)value * 20));

            EepromHeader.Add(new EepromValue("Drift Gain 4", 271, 10, EValueType.Uint16, value => (float)((ushort)value / 10000000.0)));
            EepromHeader.Add(new EepromValue("Drift time constant 4", 281, 9, EValueType.Uint16, value => value));

            // The stored value is the count minus one, so 4 bits cover 1 to 16 series.
            EepromHeader.Add(new EepromValue("Number of Temperature series", 296, 4, EValueType.Uint16, value => (ushort)value + 1));

            EepromHeader.Add(new EepromValue("Smart Step Block CRC Sum", SmartStepStartAddress, 16, EValueType.Uint16, value => value, readFromBytes: true));
            EepromHeader.Add(new EepromValue("Number of SmartStep series", SmartStepStartAddress + (5 * 8), 8, EValueType.SByte, value => value, readFromBytes: false));

            this.EepromHeader = EepromHeader;
        }

        public override bool IsSupported(byte[] bytes)
        {
            // Decoding writes into the shared Version and SubVersion objects, so they hold this
            // image's values afterwards.
            var bitArray = PreprocessByteArray(bytes);
            DecodeValue(bitArray, Version);
            DecodeValue(bitArray, SubVersion);

            // Both values must match; any other version pair is rejected.
            return ((ushort)Version.GetValue() == 6 && (ushort)SubVersion.GetValue() == 4);
        }

        public override LensEepromStructure DecodeEeprom(byte[] bytes)
        {
            var eepromRows = DecodeEepromKeyValues(bytes, EepromHeader);

            // Input must be at least 512 bytes long, or Array.Copy throws.
            byte[] actualCrcBytes = new byte[254];
            byte[] expectedCrcBytes = new byte[2];

            // Checksums the 254 bytes after the 2-byte stored CRC at offset 256.
            Array.Copy(bytes, 258, actualCrcBytes, 0, 254);
            Array.Copy(bytes, 256, expectedCrcBytes, 0, 2);

            var calculatedCrc = crcManager.CrcCcitt16Bit(actualCrcBytes);
            var calculateCrcBytes = BitConverter.GetBytes(calculatedCrc);
            // The stored CRC comes from the decoded header row. Both sides go through
            // BitConverter, so they use the same byte order.
            var expectedCrcInHex = BitConverter.GetBytes((ushort)eepromRows.Single(eepromValue => eepromValue.Name.Equals("Smart Step Block CRC Sum")).GetValue());

            // Removing any earlier status row keeps exactly one, so the Single call below does not
            // throw.
            eepromRows.RemoveAll(item => item.Name.Contains("SmartStep Block CRC Status"));
            eepromRows.Add(new EepromValue("SmartStep Block CRC Status", 0, 0, EValueType.String, value => ((string)value == "\x01" ? "OK" : "NOK"), readFromBytes: false));
            
            var singleRecord = eepromRows.Single(eepromValue => eepromValue.Name.Equals("SmartStep Block CRC Status"));
            // The row's function reports OK only when its value is the single character \x01, and
            // NOK otherwise.
            singleRecord.Bytes = new byte[] { (byte)(expectedCrcInHex.SequenceEqual(calculateCrcBytes) ? 1 : 0) };

            // This count already includes the +1 from the header conversion.
            int numOfTemperatureSeries = (int)eepromRows.Single(eepromValue => eepromValue.Name.Equals("Number of Temperature series")).GetValue();
            var temperatureSeries = DecodeTemperatureSeries(bytes, numOfTemperatureSeries, 10, 5);

            return new LensEepromStructure(eepromRows, temperatureSeries);
        }

        /// <summary>
        /// Returns only the header rows, without the CRC status or the temperature series.
        /// </summary>
        public override List<EepromValue> DecodeEepromHeader(byte[] bytes)
        {
            return DecodeEepromKeyValues(bytes, EepromHeader);
        }
    }
}
