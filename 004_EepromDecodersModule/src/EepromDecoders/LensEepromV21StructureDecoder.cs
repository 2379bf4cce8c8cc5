/*
 * Decodes lens EEPROM images of structure version 2.1 by declaring a fixed bit-level header layout
 * and handing it to the shared base decoder. IsSupported reads only the version fields to pick
 * this decoder. DecodeEeprom then decodes the header, reads the series count from it, and decodes
 * that many temperature series, with each point read through DecodeMeasurementSeriesPoint.
 */
using EepromDecodersModule.Dto;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EepromDecodersModule.EepromDecoders
{
    public class LensEepromV21StructureDecoder : AbstractLensEepromDecoder
    {

        /// <summary>
        /// Each entry gives a name, start bit, bit length, type and conversion. The fields are
        /// contiguous (Max positive current spans 136+9 = 145), and the last one ends at 187+4 =
        /// 191, the value passed to the base. Min operating temperature is stored offset by 100, so
        /// raw 120 gives 20. Number of series stores the count minus one, so raw 0..15 yields
        /// 1..16.
        /// </summary>
        public LensEepromV21StructureDecoder() : base(new List<EepromValue>()
        {
            new EepromValue("Version CRC", 0, 8, EValueType.Uint, value => value),
            new EepromValue(Version.Name, Version.StartIndex, Version.BitLength, Version.ValueType, Version.Func),
            new EepromValue(SubVersion.Name, SubVersion.StartIndex, SubVersion.BitLength, SubVersion.ValueType, SubVersion.Func),        
            new EepromValue("DataCRC", 24, 16, EValueType.Uint, value => value),
            new EepromValue("Serial number", 40, 64, EValueType.String, value => value),
            new EepromValue("Part configuration", 104, 8, EValueType.Uint, value => value),
            new EepromValue("Part Configuration Version", 112, 8, EValueType.Uint, value => value),
            
            new EepromValue("Temperature time constant rising", 120, 8, EValueType.Uint, value => value),
            new EepromValue("Temperature time constant falling", 128, 8, EValueType.Uint, value => value),
            new EepromValue("Max positive current", 136, 9, EValueType.Uint, value => value),
            new EepromValue("Max negative current", 145, 9, EValueType.Uint, value => value),
            new EepromValue("Absolute max positive current", 154, 9, EValueType.Uint, value => value),
            new EepromValue("Absolute max negative current", 163, 9, EValueType.Uint, value => value),
            new EepromValue("Max damage temperature", 172, 7, EValueType.Uint, value => value),
            new EepromValue("Min operating temperature", 179, 8, EValueType.Uint, value => (ushort)value - 100),
            new EepromValue("Number of series", 187, 4, EValueType.Uint, value => (ushort)value + 1),
        }, true, 191)
        {
        }

        protected override int DecodeMeasurementSeriesPoint(int seriesOffset, int pointOffset, BitArray bits, TemperatureSeries temperatureSeries)
        {
            // The point's position is the absolute series start plus this series' offset, with
            // pointOffset locating the point inside the series.
            var point = new MeasurementSeriesPointV2(TemperatureSeriesStartIndex + seriesOffset, pointOffset);
            DecodeValue(bits, point.FocalPower);
            DecodeValue(bits, point.Current);

            temperatureSeries.MeasurementSeriesPoints.Add(new List<EepromValue>() { point.FocalPower, point.Current });

            // Advances past both decoded fields and returns where the next point begins.
            pointOffset += point.Current.BitLength + point.FocalPower.BitLength;

            return pointOffset;
        }

        public override bool IsSupported(byte[] bytes)
        {
            // Only the version fields are decoded, so the check ignores the rest of the image.
            var bits = PreprocessByteArray(bytes);
            DecodeValue(bits, Version);
            DecodeValue(bits, SubVersion);

            return (ushort)Version.GetValue() == 2 && (ushort)SubVersion.GetValue() == 1;
        }

        public override LensEepromStructure DecodeEeprom(byte[] bytes)
        {
            var dto = DecodeEepromKeyValues(bytes);

            // Reads the count from the values filled in by DecodeEepromKeyValues, so it must come
            // after that call. Single throws unless exactly one entry has this name.
            var numberOfSeries = (int)EepromValues.Single((eepromValue => eepromValue.Name.Equals("Number of series"))).GetValue();

            var seriesDto = DecodeTemperatureSeries(bytes, numberOfSeries, 10, 4);

            return new LensEepromStructure(dto, seriesDto);
        }

    }
}
