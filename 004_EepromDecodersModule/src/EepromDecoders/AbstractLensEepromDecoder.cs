using System.Collections;
using EepromDecodersModule.Dto;

namespace EepromDecodersModule.EepromDecoders;

/// <summary>
/// Lens layouts: version byte at bit 8, sub-version byte at bit 16, a header, then the temperature
/// series from TemperatureSeriesStartIndex on. A series is a temperature, a point count and its
/// points, packed back to back.
/// </summary>
public abstract class AbstractLensEepromDecoder : AbstractEepromDecoder, ILensEepromStructureDecoder
{
    protected static readonly EepromValue Version = new("Version", 8, 8, EValueType.Uint16, value => value);
    protected static readonly EepromValue SubVersion = new("SubVersion", 16, 8, EValueType.Uint16, value => value);

    protected AbstractLensEepromDecoder(bool littleEndian, int temperatureSeriesStartIndex)
        : this(new List<EepromValue>(), littleEndian, temperatureSeriesStartIndex)
    {
    }

    protected AbstractLensEepromDecoder(List<EepromValue> eepromValues, bool littleEndian, int temperatureSeriesStartIndex)
        : base(littleEndian)
    {
        EepromValues = eepromValues;
        TemperatureSeriesStartIndex = temperatureSeriesStartIndex;
    }

    protected List<EepromValue> EepromValues { get; }

    /// <summary>
    /// Bit index of the first temperature series.
    /// </summary>
    protected int TemperatureSeriesStartIndex { get; set; }

    public abstract LensEepromStructure DecodeEeprom(byte[] bytes);

    public virtual List<EepromValue> DecodeEepromHeader(byte[] bytes)
    {
        return DecodeEepromKeyValues(bytes);
    }

    protected List<EepromValue> DecodeEepromKeyValues(byte[] bytes)
    {
        return DecodeEepromKeyValues(bytes, EepromValues);
    }

    /// <summary>
    /// Decodes one point and returns the offset of the next one within the series.
    /// </summary>
    protected abstract int DecodeMeasurementSeriesPoint(int seriesOffset, int pointOffset, BitArray bits, TemperatureSeries temperatureSeries);

    protected List<TemperatureSeries> DecodeTemperatureSeries(byte[] bytes, int numberOfSeries, int temperatureSeriesPointBit, int temperatureSeriePointNumber)
    {
        var bits = PreprocessByteArray(bytes);
        var temperatureSeries = new List<TemperatureSeries>();
        var seriesOffset = 0;
        for (var seriesIndex = 0; seriesIndex < numberOfSeries; seriesIndex++)
        {
            var series = DecodeTemperatureSeriesHeader(temperatureSeriesPointBit, temperatureSeriePointNumber, seriesOffset, bits);
            var numberOfPoints = (int)series.NumberOfPoints.GetValue();
            var pointOffset = 0;
            for (var pointIndex = 0; pointIndex < numberOfPoints; pointIndex++)
            {
                pointOffset = DecodeMeasurementSeriesPoint(seriesOffset, pointOffset, bits, series);
            }

            seriesOffset += CalculateSeriesOffset(series, pointOffset);
            temperatureSeries.Add(series);
        }

        return temperatureSeries;
    }

    protected virtual TemperatureSeries DecodeTemperatureSeriesHeader(int temperatureBitLength, int numberOfPointsBitLength, int seriesOffset, BitArray bits)
    {
        var series = new TemperatureSeries(TemperatureSeriesStartIndex + seriesOffset, temperatureBitLength, numberOfPointsBitLength);
        DecodeValue(bits, series.Temperature);
        DecodeValue(bits, series.NumberOfPoints);
        return series;
    }

    /// <summary>
    /// Length in bits of a decoded series: its header plus its points.
    /// </summary>
    protected virtual int CalculateSeriesOffset(TemperatureSeries temperatureSeries, int pointOffset)
    {
        return temperatureSeries.Temperature.BitLength + temperatureSeries.NumberOfPoints.BitLength + pointOffset;
    }
}
