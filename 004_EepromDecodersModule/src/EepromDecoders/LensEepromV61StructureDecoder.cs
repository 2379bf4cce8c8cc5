/*
 * Decodes lens EEPROM images with version 6, sub-version 1, giving the version-6 base class a
 * header layout of named bit fields with converters. IsSupported checks the version pair.
 * DecodeEeprom decodes those fields, takes the series count from them and decodes that many
 * temperature series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders
{
    public class LensEepromV61StructureDecoder : AbstractLensEepromV6StructureDecoder
    {
        /// <summary>
        /// Unlike LensEepromV41StructureDecoder, a 2-bit Hall sensor range comes first and the four
        /// current limits are 10 bits wide. Min operating temperature subtracts 100, so raw 0–255
        /// maps to −100–155. Bits 185–191 are not decoded, and 196 is 192 + 4, the bit just past
        /// Number of series, whose raw 0–15 becomes 1–16.
        /// </summary>
        public LensEepromV61StructureDecoder() : base(new List<EepromValue>
        {
            new EepromValue("Version CRC", 0, 8, EValueType.Uint, value => value),
            new EepromValue(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType,
                Version.Func),
            new EepromValue(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength, SubVersion.ValueType,
                SubVersion.Func),
            new EepromValue("DataCRC", 24, 16, EValueType.Uint, value => value),
            new EepromValue("DataAddress", 40, 8, EValueType.Uint, value => value),
            new EepromValue("Serial number", 48, 64, EValueType.String, value => value),
            new EepromValue("Part configuration", 112, 8, EValueType.Uint, value => value),
            new EepromValue("Part Configuration Version", 120, 8, EValueType.Uint, value => value),
            new EepromValue("Hall sensor range", 128, 2, EValueType.Uint, value => value),
            new EepromValue("Max positive current", 130, 10, EValueType.Uint, value => value),
            new EepromValue("Max negative current", 140, 10, EValueType.Uint, value => value),
            new EepromValue("Absolute max positive current", 150, 10, EValueType.Uint, value => value),
            new EepromValue("Absolute max negative current", 160, 10, EValueType.Uint, value => value),
            new EepromValue("Max damage temperature", 170, 7, EValueType.Uint, value => value),
            new EepromValue("Min operating temperature", 177, 8, EValueType.Uint, value => (ushort) value - 100),
            new EepromValue("Number of series", 192, 4, EValueType.Uint, value => (ushort) value + 1)
        },
            true, 196)
        {
        }

        /// <summary>
        /// Returns true only for 6.1, and it reads just Version and SubVersion into their static
        /// shared entries.
        /// </summary>
        public override bool IsSupported(byte[] bytes)
        {
            var bits = PreprocessByteArray(bytes);
            DecodeValue(bits, Version);
            DecodeValue(bits, SubVersion);
            return (ushort) Version.GetValue() == 6 && (ushort) SubVersion.GetValue() == 1;
        }

        public override LensEepromStructure DecodeEeprom(byte[] bytes)
        {
            var decodeEepromKeyValues = DecodeEepromKeyValues(bytes);
            // Single throws unless exactly one field carries this exact name.
            var temperaturesSize = EepromValues.Single(eepromValue => eepromValue.Name.Equals("Number of series"))
                .GetValue();
            var temperatureSeries = DecodeTemperatureSeries(bytes, (int) temperaturesSize, 10, 5);
            return new LensEepromStructure(decodeEepromKeyValues, temperatureSeries);
        }
    }
}
