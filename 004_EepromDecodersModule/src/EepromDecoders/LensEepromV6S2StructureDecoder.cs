/*
 * Decodes the bit-packed EEPROM image of a lens whose version field reads 6 and subversion 2 into
 * named values and a list of temperature series. IsSupported probes only the two version fields.
 * DecodeEeprom runs the static header table through the base class's DecodeEepromKeyValues, takes
 * the decoded series count and passes it to DecodeTemperatureSeries. The series start bit given to
 * the base constructor must sit right after the table's last field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders
{
    public class LensEepromV6S2StructureDecoder : AbstractLensEepromV6StructureDecoder
    {

        /// <summary>
        /// Each entry gives a name, start bit, bit length, type and a conversion of the raw number,
        /// ending with the 4-bit series count at bits 272 to 275. Several conversions shift or
        /// scale the raw field: Min operating temperature raw 125 gives 125 - 100 = 25, Drift
        /// Parameter Temperature raw 350 gives 350 / 10 - 10 = 25, and Drift Gain Tempco raw 500
        /// gives 500 / 1250000 - 0.0004 = 0.
        /// </summary>
        private static readonly List<EepromValue> EepromHeader = new List<EepromValue>()
        {
            new EepromValue("Version CRC", 0, 8, EValueType.Uint16, value => value,isCalculated: null),
            new EepromValue(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType, Version.Func, isCalculated: null),
            new EepromValue(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength, SubVersion.ValueType, SubVersion.Func, isCalculated: null),
            new EepromValue("DataCRC", 24, 16, EValueType.Uint16, value => value,isCalculated: null),
            new EepromValue("DataAddress", 40, 8, EValueType.Uint16, value => value,isCalculated: null),
            new EepromValue("Serial number", 48, 64, EValueType.String, value => value,isCalculated: null),
            new EepromValue("Part configuration", 112,8, EValueType.Uint16, value=>value,isCalculated: null),
            new EepromValue("Part Configuration Version", 120,8, EValueType.Uint16, value=>value,isCalculated: null),
            new EepromValue("Hall sensor range", 128, 2, EValueType.Uint16, value => value,isCalculated: null),
            new EepromValue("Max positive current", 130, 10, EValueType.Uint16, value => value,isCalculated: null),
            new EepromValue("Max negative current", 140, 10, EValueType.Uint16, value => value,isCalculated: null),
            new EepromValue("Absolute max positive current", 150, 10, EValueType.Uint16 , value => value,isCalculated: null),
            new EepromValue("Absolute max negative current", 160, 10, EValueType.Uint16 , value => value,isCalculated: null),
            new EepromValue("Max damage temperature", 170, 7, EValueType.Uint16 , value => value,isCalculated: null),
            new EepromValue("Min operating temperature", 177, 8, EValueType.Uint16 , value => (ushort)value - 100,isCalculated: null),

            new EepromValue("Drift Parameter Temperature", 185, 10, EValueType.Uint16, value => (float)((ushort)value / 10d - 10d),isCalculated: null),
            new EepromValue("Drift Gain Tempco", 195, 10, EValueType.Uint16, value => (float)((ushort)value / 1250000d - 0.0004d),isCalculated: null),
            new EepromValue("Drift Gain 1", 205, 10, EValueType.Uint16 , value => (float)((ushort)value / 100000d),isCalculated: null),
            new EepromValue("Drift Gain 2", 215, 10, EValueType.Uint16 , value => (float)((ushort)value / 100000d),isCalculated: null),
            new EepromValue("Drift Gain 3", 225, 10, EValueType.Uint16 , value => (float)((ushort)value / 100000d),isCalculated: null),
            new EepromValue("Drift time constant 1 up", 235,9, EValueType.Uint16 , value => (float)((ushort)value / 20d),isCalculated: null),
            new EepromValue("Drift time constant 1 down",244, 9, EValueType.Uint16, value => (float)((ushort)value / 20d), isCalculated: null),
            new EepromValue("Drift time constant 2", 253,9, EValueType.Uint16, value => (ushort)value,isCalculated: null),
            new EepromValue("Drift time constant 3", 262,9, EValueType.Uint16 ,value => (ushort)value * 20,isCalculated: null),


            new EepromValue("Number of series", 272, 4, EValueType.Uint16, value => (ushort)value + 1,isCalculated: null), //NumberOfSeries of Temperature Series
        };

        /// <summary>
        /// Bit 276 is the first bit after the 4-bit Number of series field at 272, so moving or
        /// resizing any header field means changing this value too.
        /// </summary>
        public LensEepromV6S2StructureDecoder():base(littleEndian:true, temperatureSeriesStartIndex:276)
        {
        }

        public override bool IsSupported(byte[] bytes)
        {
            var bitArray = PreprocessByteArray(bytes);

            // DecodeValue fills the Version and SubVersion objects that the return line reads
            // back, so both calls must run before the comparison.
            DecodeValue(bitArray, Version);
            DecodeValue(bitArray, SubVersion);

            return (ushort)Version.GetValue() == 6 && (ushort)SubVersion.GetValue() == 2;
        }


        public override LensEepromStructure DecodeEeprom(byte[] bytes)
        {
            var eepromValues = DecodeEepromKeyValues(bytes, EepromHeader);
            // The count's conversion adds one to the 4-bit raw value, so raw 0 to 15 yields 1 to
            // 16 series, e.g. raw 3 gives 4. Single throws if the decoded list has no entry with
            // this exact name or more than one.
            var numberOfSeries = eepromValues.Single(eepromValue => eepromValue.Name.Equals("Number of series")).GetValue();
            // Series are read with 10 as the point bit width and 5 as the point count, starting at
            // the bit passed to the base constructor.
            var temperatureSeries = DecodeTemperatureSeries(bytes, (int)numberOfSeries, temperatureSeriesPointBit:10, temperatureSeriePointNumber:5);

            return new LensEepromStructure(eepromValues, temperatureSeries);
        }

        /// <summary>
        /// Decodes the same header table as DecodeEeprom but reads no temperature series.
        /// </summary>
        public override List<EepromValue> DecodeEepromHeader(byte[] bytes)
        {
           return DecodeEepromKeyValues(bytes,EepromHeader);
        }
    }
}
