/*
 * Lays out the V16 series header as an 8-bit calibration block type, then the temperature, then
 * the point count. The caller supplies the widths of the last two fields, and all positions are
 * counted from the series start bit.
 */
using EepromDecodersModule.Dto;
using System.Collections.Generic;

namespace EepromDecodersModule.EepromDecoders;

    public class TemperatureSeriesEepromV16: TemperatureSeries
    {
        public TemperatureSeriesEepromV16(int seriesStartIndex, int temperatureBitLength, int numberOfPointsBitLength): base(seriesStartIndex, temperatureBitLength, numberOfPointsBitLength)
        {
            CalibrationBlockType = new EepromValue("Calibration block type",
                seriesStartIndex, 8,EValueType.Uint16,value=>(EOriginOfDataSeries)(ushort)value);
            // Stored in hundredths with an offset of 100, so raw 12500 gives 25.0.
            Temperature = new EepromValue("Temperature",
                seriesStartIndex + 8, temperatureBitLength, EValueType.Uint16, value => (float)((ushort)value / 100.0 - 100));
            // Starts after the type byte and the temperature, so at bit 24 when the temperature is
            // 16 bits wide.
            NumberOfPoints = new EepromValue("Number of points",
                seriesStartIndex + temperatureBitLength + 8, numberOfPointsBitLength, EValueType.Uint32, value => (int)value);
            MeasurementSeriesPoints = new List<List<EepromValue>>();
        }
        public EepromValue CalibrationBlockType { get; set; }
    }
