/*
 * Decodes lens EEPROM images whose version is 4 and sub-version 1. The constructor gives the base
 * a bit layout in which each EepromValue holds a name, start bit, bit length, type and converter.
 * IsSupported checks only that version pair. DecodeEeprom decodes the listed fields, reads the
 * series count from them and decodes that many temperature series.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders
{
    public class LensEepromV41StructureDecoder : AbstractLensEepromDecoder
    {
        /// <summary>
        /// Version and SubVersion are read in the constructor initializer, so they are static
        /// members. Converters offset stored integers: Min operating temperature 120 gives 20,
        /// Operation temperature 350 gives 350 / 10 − 10 = 25, and compensation offset 20000 gives
        /// 20000 × 50 − 1000000 = 0. The 4-bit Number of series adds one, so 0–15 gives 1–16. 278
        /// is 274 + 4, the bit just past Number of series.
        /// </summary>
        public LensEepromV41StructureDecoder()
            : base(new List<EepromValue>
            {
                new EepromValue("Version CRC", 0, 8, EValueType.Uint, value => value),
                new EepromValue(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType, Version.Func),
                new EepromValue(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength, SubVersion.ValueType,
                    SubVersion.Func),
                new EepromValue("DataCRC", 24, 16, EValueType.Uint, value => value),
                new EepromValue("DataAddress", 40, 8, EValueType.Uint, value => value),
                new EepromValue("Serial number", 48, 64, EValueType.String, value => value),
                new EepromValue("Part configuration", 112, 8, EValueType.Uint, value => value),
                new EepromValue("Part Configuration Version", 120, 8, EValueType.Uint, value => value),
                new EepromValue("Max positive current", 128, 9, EValueType.Uint, value => value),
                new EepromValue("Max negative current", 137, 9, EValueType.Uint, value => value),
                new EepromValue("Absolute max positive current", 146, 9, EValueType.Uint, value => value),
                new EepromValue("Absolute max negative current", 155, 9, EValueType.Uint, value => value),
                new EepromValue("Max damage temperature", 164, 7, EValueType.Uint, value => value),
                new EepromValue("Min operating temperature", 171, 8, EValueType.Uint, value => (ushort) value - 100),
                new EepromValue("Operation temperature", 179, 10, EValueType.Float,
                    value => (float) value / 10f - 10f),
                new EepromValue("Temperature compensation offset", 189, 16, EValueType.Float,
                    value => (float) value * 50f - 1000000.0),
                new EepromValue("Temperature compensation slope", 205, 16, EValueType.Float,
                    value => (float) value / 100000f - 0.3),
                new EepromValue("Min optical feedback", 221, 25, EValueType.Int, value => value),
                new EepromValue("Max optical feedback", 246, 25, EValueType.Int, value => value),
                new EepromValue("Number of series", 274, 4, EValueType.Uint, value => (ushort) value + 1)
            }, true, 278)
        {
        }

        /// <summary>
        /// Decodes the focal power and feedback signal of the point at pointOffset in the series at
        /// TemperatureSeriesStartIndex + seriesOffset. It adds them to temperatureSeries as one
        /// list, focal power first, and returns the next point's offset.
        /// </summary>
        protected override int DecodeMeasurementSeriesPoint(int seriesOffset, int pointOffset, BitArray bits,
            TemperatureSeries temperatureSeries)
        {
            var measurementSeriesPoint = new MeasurementSeriesPointV4(
                TemperatureSeriesStartIndex + seriesOffset, pointOffset);
            DecodeValue(bits, measurementSeriesPoint.FocalPower);
            DecodeValue(bits, measurementSeriesPoint.FeedbackSignal);
            temperatureSeries.MeasurementSeriesPoints.Add(new List<EepromValue>
            {
                measurementSeriesPoint.FocalPower,
                measurementSeriesPoint.FeedbackSignal
            });
            // Stepping by both field lengths puts the next point directly after this one.
            pointOffset += measurementSeriesPoint.FeedbackSignal.BitLength +
                           measurementSeriesPoint.FocalPower.BitLength;
            return pointOffset;
        }

        /// <summary>
        /// Returns true only for version 4, sub-version 1, and the decoded numbers stay in the
        /// static Version and SubVersion entries after the call.
        /// </summary>
        public override bool IsSupported(byte[] bytes)
        {
            var bits = PreprocessByteArray(bytes);
            DecodeValue(bits, Version);
            DecodeValue(bits, SubVersion);
            return (ushort)Version.GetValue() == 4 && (ushort)SubVersion.GetValue() == 1;
        }

        public override LensEepromStructure DecodeEeprom(byte[] bytes)
        {
            var decodeEepromKeyValues = DecodeEepromKeyValues(bytes);
            // Single throws unless exactly one field is named "Number of series", so this text
            // must match the constructor list.
            var temperaturesSize = EepromValues.Single(eepromValue => eepromValue.Name.Equals("Number of series"))
                .GetValue();
            // The count is cast to int and passed with 10 and 5, the same arguments the other
            // decoders pass.
            var temperatureSeries = DecodeTemperatureSeries(bytes, (int) temperaturesSize, 10, 5);
            return new LensEepromStructure(decodeEepromKeyValues, temperatureSeries);
        }
    }
}
