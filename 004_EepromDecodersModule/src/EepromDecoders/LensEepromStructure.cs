/*
 * Holds a lens EEPROM layout as a flat list of field definitions plus a list of temperature
 * series. Each series has a temperature field and a point-count field placed back to back in bit
 * positions, and a list of point rows.
 */
using System.Collections.Generic;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders
{
    public class LensEepromStructure
    {
        public LensEepromStructure(List<EepromValue> eepromValues, List<TemperatureSeries> temperatureSeries)
        {
            this.EepromValues = eepromValues;
            this.TemperatureSeries = temperatureSeries;
        }

        public List<EepromValue> EepromValues { get; set; }
        public List<TemperatureSeries> TemperatureSeries { get; set; }
    }

    public class TemperatureSeries
    {
        public TemperatureSeries(int seriesStartIndex, int temperatureBitLength, int numberOfPointsBitLength)
        {
            // The raw value is in tenths with an offset of 10, so raw 350 decodes to 35.0 - 10 =
            // 25.0.
            this.Temperature = new EepromValue("Temperature", seriesStartIndex, temperatureBitLength, EValueType.Uint16, value => (float)((ushort)value / 10.0 - 10));
            // The count is stored minus two, so raw 3 means 5 points.
            this.NumberOfPoints = new EepromValue("Number of points", seriesStartIndex + temperatureBitLength, numberOfPointsBitLength, EValueType.Uint16, value => (ushort)value + 2);
            // Starts empty; nothing in this constructor adds rows.
            this.MeasurementSeriesPoints = new List<List<EepromValue>>();
        }
        public EepromValue Temperature { get; set; }
        public EepromValue NumberOfPoints { get; set; }
        public List<List<EepromValue>> MeasurementSeriesPoints { get; set; }
    }
}
