/*
 * Describes the version 6.3 lens EEPROM layout and decodes images that match it, following the
 * same steps as the 6.2 decoder. A bit-field table goes to the V6 base class, a version check
 * decodes only Version and SubVersion, and a full decode reads the series count from the decoded
 * fields before reading the temperature series. The table adds Drift Gain 4 and Drift time
 * constant 4, which moves Number of series from bit 272 to bit 296.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders
{
    /// <summary>
    /// Bits 0 to 270 hold the same fields at the same positions as in 6.2. Drift Gain 4 then fills
    /// bits 271 to 280 and Drift time constant 4 fills 281 to 289, leaving bits 290 to 295 outside
    /// any field. Min operating temperature spans raw 0 to 255, so its decoded value runs from -100
    /// to 155. The drift fields are tagged Uint here, yet their converters divide by float
    /// constants and return fractional values.
    /// </summary>
    public class LensEepromV63StructureDecoder : AbstractLensEepromV6StructureDecoder
    {
        /// <summary>
        /// Min operating temperature keeps the -100 offset, so raw 125 gives 25. Drift time
        /// constant 2 is raw here, without a ushort cast. Drift Gain 4 is raw/10000000, so raw 1023 gives
        /// about 0.0001023. Time constant 3 is raw*20, so raw 511 gives 10220. Number of series
        /// starts at bit 296 and is raw + 1. The final 300 equals its end (296 + 4).
        /// </summary>
        public LensEepromV63StructureDecoder() : base(new List<EepromValue>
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
            new EepromValue("Drift Parameter Temperature", 185, 10, EValueType.Uint,
                value => (ushort) value / 10f - 10f),
            new EepromValue("Drift Gain Tempco", 195, 10, EValueType.Uint,
                value => (ushort) value / 1250000f - 0.0004),
            new EepromValue("Drift Gain 1", 205, 10, EValueType.Uint,
                value => (ushort) value / 100000f),
            new EepromValue("Drift Gain 2", 215, 10, EValueType.Uint,
                value => (ushort) value / 100000f),
            new EepromValue("Drift Gain 3", 225, 10, EValueType.Uint,
                value => (ushort) value / 100000f),
            new EepromValue("Drift time constant 1 up", 235, 9, EValueType.Uint,
                value => (ushort) value / 20f),
            new EepromValue("Drift time constant 1 down", 244, 9, EValueType.Uint,
                value => (ushort) value / 20f),
            new EepromValue("Drift time constant 2", 253, 9, EValueType.Uint, value => value),
            new EepromValue("Drift time constant 3", 262, 9, EValueType.Uint, value => (ushort) value * 20),
            new EepromValue("Drift Gain 4", 271, 10, EValueType.Uint,
                value => (ushort) value / 10000000f),
            new EepromValue("Drift time constant 4", 281, 9, EValueType.Uint, value => value),
            new EepromValue("Number of series", 296, 4, EValueType.Uint, value => (ushort) value + 1)
        },
            true, 300)
        {
        }

        public override bool IsSupported(byte[] bytes)
        {
            var bits = PreprocessByteArray(bytes);
            // These calls store into the static Version and SubVersion that the 6.2 decoder also
            // uses. Whichever decoder decoded last therefore determines what GetValue returns
            // until the next decode.
            DecodeValue(bits, Version);
            DecodeValue(bits, SubVersion);
            // Only version 6 with sub-version 3 is accepted, so a 6.2 image fails here and passes
            // the 6.2 decoder's check instead.
            return (ushort) Version.GetValue() == 6 && (ushort) SubVersion.GetValue() == 3;
        }

        public override LensEepromStructure DecodeEeprom(byte[] bytes)
        {
            var decodeEepromKeyValues = DecodeEepromKeyValues(bytes);
            // Number of series is found by its exact name and read after DecodeEepromKeyValues has
            // run on these bytes. Its four bits, 296 to 299, decode to a count from 1 to 16.
            var temperaturesSize = EepromValues.Single(eepromValue => eepromValue.Name.Equals("Number of series"))
                .GetValue();
            // The arguments 10 and 5 match those in the 6.2 decoder, so what differs is where the
            // series count comes from: bit 296 here instead of bit 272.
            var temperatureSeries = DecodeTemperatureSeries(bytes, (int) temperaturesSize, 10, 5);
            return new LensEepromStructure(decodeEepromKeyValues, temperatureSeries);
        }
    }
}
