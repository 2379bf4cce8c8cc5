/*
 * Describes the version 6.2 lens EEPROM layout as an ordered table of bit fields and decodes
 * images that match it. The constructor hands the field table to the V6 base class. IsSupported
 * decodes only the version fields to decide whether this decoder applies. DecodeEeprom decodes
 * every field, then uses the decoded series count to read the temperature series. Both methods
 * rely on base helpers and on the Version and SubVersion values held by the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders
{
    /// <summary>
    /// Each field starts where the previous one ends; for example, Hall sensor range takes bits 128
    /// and 129 and Max positive current starts at 130. The exception is bit 271, which lies between
    /// Drift time constant 3 (bits 262 to 270) and Number of series, so no field uses it. A 10-bit
    /// field spans raw values 0 to 1023 and a 9-bit field spans 0 to 511. Drift Gain Tempco
    /// subtracts a double literal, so its converter yields a double even though it is tagged Float.
    /// </summary>
    public class LensEepromV62StructureDecoder : AbstractLensEepromV6StructureDecoder
    {
        /// <summary>
        /// Unlike 6.1, Min operating temperature has no -100 offset here, so the raw value is
        /// returned unchanged. Drift Parameter Temperature is raw/10 - 10, so raw 350 gives 25.0.
        /// Drift Gain Tempco is raw/1250000 - 0.0004, so raw 500 gives 0. Drift gains 1 to 3 are
        /// raw/100000, so raw 1023 gives about 0.01023. Time constant 1 is raw/20, so raw 511 gives
        /// 25.55. Time constant 3 is raw*20, so raw 511 gives 10220. The final 276 is the end
        /// of Number of series (272 + 4 = 276).
        /// </summary>
        public LensEepromV62StructureDecoder()
            : base(new List<EepromValue>
                {
                    new EepromValue("Version CRC", 0, 8, EValueType.Uint, value => value),
                    new EepromValue(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType,
                        Version.Func),
                    new EepromValue(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength,
                        SubVersion.ValueType, SubVersion.Func),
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
                    new EepromValue("Min operating temperature", 177, 8, EValueType.Uint, value => value),
                    new EepromValue("Drift Parameter Temperature", 185, 10, EValueType.Float,
                        value => (float) value / 10f - 10f),
                    new EepromValue("Drift Gain Tempco", 195, 10, EValueType.Float,
                        value => (float) value / 1250000f - 0.0004),
                    new EepromValue("Drift Gain 1", 205, 10, EValueType.Float,
                        value => (float) value / 100000f),
                    new EepromValue("Drift Gain 2", 215, 10, EValueType.Float,
                        value => (float) value / 100000f),
                    new EepromValue("Drift Gain 3", 225, 10, EValueType.Float,
                        value => (float) value / 100000f),
                    new EepromValue("Drift time constant 1 up", 235, 9, EValueType.Float,
                        value => (float) value / 20f),
                    new EepromValue("Drift time constant 1 down", 244, 9, EValueType.Float,
                        value => (float) value / 20f),
                    new EepromValue("Drift time constant 2", 253, 9, EValueType.Uint, value => (ushort) value),
                    new EepromValue("Drift time constant 3", 262, 9, EValueType.Uint, value => (ushort) value * 20),
                    new EepromValue("Number of series", 272, 4, EValueType.Uint, value => (ushort) value + 1)
                },
                true, 276)
        {
        }

        public override bool IsSupported(byte[] bytes)
        {
            var bits = PreprocessByteArray(bytes);
            // Version and SubVersion are static, because the constructor reads them in its base
            // call before the instance exists. Decoding here therefore writes into values shared
            // by every decoder, and GetValue below reads what these two calls just stored.
            DecodeValue(bits, Version);
            DecodeValue(bits, SubVersion);
            // Only version 6 with sub-version 2 is accepted, and no other field is checked, so an
            // image at 6.3 returns false here.
            return (ushort) Version.GetValue() == 6 && (ushort) SubVersion.GetValue() == 2;
        }

        public override LensEepromStructure DecodeEeprom(byte[] bytes)
        {
            var decodeEepromKeyValues = DecodeEepromKeyValues(bytes);
            // Single throws unless exactly one table entry has exactly this name, so renaming the
            // field in the table breaks this lookup. The value is read after DecodeEepromKeyValues
            // has run on the same bytes. Its converter adds one, so raw 0 to 15 gives 1 to 16
            // series.
            var temperaturesSize = EepromValues.Single(eepromValue => eepromValue.Name.Equals("Number of series"))
                .GetValue();
            // The count is cast to int and passed with the original bytes rather than the decoded
            // values, so DecodeTemperatureSeries reads the raw image again.
            var temperatureSeries = DecodeTemperatureSeries(bytes, (int) temperaturesSize, 10, 5);
            return new LensEepromStructure(decodeEepromKeyValues, temperatureSeries);
        }
    }
}
