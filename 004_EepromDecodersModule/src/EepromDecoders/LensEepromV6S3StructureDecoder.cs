/*
 * Decodes the bit-packed EEPROM image of a lens whose version field reads 6 and subversion 3 into
 * named values and a list of temperature series. The flow is the same as for subversion 2:
 * IsSupported checks the version pair, and DecodeEeprom decodes the header table, takes its series
 * count and has the base class read that many series. The layout matches subversion 2 up to bit
 * 271, where a fourth drift gain and time constant follow, so the series count moves to bit 296
 * and the series to bit 300.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders
{
    public class LensEepromV6S3StructureDecoder : AbstractLensEepromV6StructureDecoder
    {

        /// <summary>
        /// Drift Gain 4 at bits 271 to 280 divides by 10,000,000, so raw 1023 gives 0.0001023, a
        /// hundred times finer than gains 1 to 3, where 1023 / 100000 = 0.01023. Drift time
        /// constant 3 multiplies instead, raw 511 giving 10220, while constant 1 up divides, raw
        /// 511 giving 25.55. Min operating temperature still subtracts 100, so its 8-bit field
        /// covers -100 to 155.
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
            new EepromValue("Drift time constant 1 up", 235,9, EValueType.Uint16 , value => (ushort)value / 20d,isCalculated: null),
            new EepromValue("Drift time constant 1 down",244, 9, EValueType.Uint16, value => (float)((ushort)value / 20d), isCalculated: null),
            new EepromValue("Drift time constant 2", 253,9, EValueType.Uint16, value => value,isCalculated: null),
            new EepromValue("Drift time constant 3", 262,9, EValueType.Uint16 ,value => (ushort)value * 20,isCalculated: null),
            new EepromValue("Drift Gain 4", 271, 10, EValueType.Uint16, value => (float)((ushort)value / 10000000d),isCalculated: null),
            new EepromValue("Drift time constant 4", 281,9, EValueType.Uint16, value => value,isCalculated: null),



            new EepromValue("Number of series", 296, 4, EValueType.Uint16, value => (ushort)value + 1,isCalculated: null), //NumberOfSeries of Temperature Series
        };

        /// <summary>
        /// Bit 300 is the first bit after the 4-bit Number of series field at 296; a change to the
        /// header layout must keep the two in step.
        /// </summary>
        public LensEepromV6S3StructureDecoder():base(littleEndian:true, temperatureSeriesStartIndex:300)
        {
        }

        public override bool IsSupported(byte[] bytes)
        {
            var bitArray = PreprocessByteArray(bytes);

            // These calls store the decoded fields in the Version and SubVersion objects that the
            // return line reads, so they must come first.
            DecodeValue(bitArray, Version);
            DecodeValue(bitArray, SubVersion);

            // Only the pair 6 and 3 matches, so this decoder and the subversion 2 decoder accept
            // different images.
            return (ushort)Version.GetValue() == 6 && (ushort)SubVersion.GetValue() == 3;
        }


        public override LensEepromStructure DecodeEeprom(byte[] bytes)
        {
            var eepromValues = DecodeEepromKeyValues(bytes, EepromHeader);
            // Raw 0 to 15 becomes 1 to 16 series through the +1 conversion; Single throws unless
            // exactly one entry has this name.
            var numberOfSeries = eepromValues.Single(eepromValue => eepromValue.Name.Equals("Number of series")).GetValue();
            // Same point width of 10 and point count of 5 as subversion 2; only the start bit
            // differs.
            var temperatureSeries = DecodeTemperatureSeries(bytes, (int)numberOfSeries, temperatureSeriesPointBit:10, temperatureSeriePointNumber:5);

            return new LensEepromStructure(eepromValues, temperatureSeries);
        }

        public override List<EepromValue> DecodeEepromHeader(byte[] bytes)
        {
           // Decodes the header table alone, without temperature series.
           return DecodeEepromKeyValues(bytes,EepromHeader);
        }
    }
}
