/*
 * Decodes the measurement points shared by version 6 lens EEPROM decoders, reading each point as
 * focal power, current and Hall sensor value and adding them to the temperature series as one
 * list; subclasses supply the header layout and the version check.
 */
namespace EepromDecodersModule.EepromDecoders;

using System.Collections;
using Dto;

public abstract class AbstractLensEepromV6StructureDecoder : AbstractLensEepromDecoder
{
    protected AbstractLensEepromV6StructureDecoder(bool littleEndian, int temperatureSeriesStartIndex) : base(littleEndian, temperatureSeriesStartIndex)
    {
    }

    protected AbstractLensEepromV6StructureDecoder(List<EepromValue> eepromValues, bool littleEndian, int temperatureSeriesStartIndex)
        : base(eepromValues, littleEndian, temperatureSeriesStartIndex)
    {
    }

    protected override int DecodeMeasurementSeriesPoint(int seriesOffset, int pointOffset, BitArray bits, TemperatureSeries temperatureSeries)
    {
        // Field positions are absolute: TemperatureSeriesStartIndex plus the series offset, with
        // pointOffset applied inside MeasurementSeriesPointV6.
        var measurementSeriesPointV4 = new MeasurementSeriesPointV6(TemperatureSeriesStartIndex + seriesOffset, pointOffset);
        DecodeValue(bits, measurementSeriesPointV4.FocalPower);
        DecodeValue(bits, measurementSeriesPointV4.Current);
        DecodeValue(bits, measurementSeriesPointV4.HallSensorValue);
        temperatureSeries.MeasurementSeriesPoints.Add(new List<EepromValue>
        {
            measurementSeriesPointV4.FocalPower,
            measurementSeriesPointV4.Current,
            measurementSeriesPointV4.HallSensorValue
        });
        // The returned offset grows by the bits this point used; with the lengths set in
        // MeasurementSeriesPointV6 (16 + 16 + 10) that is 42 per point.
        pointOffset += measurementSeriesPointV4.Current.BitLength + measurementSeriesPointV4.FocalPower.BitLength + measurementSeriesPointV4.HallSensorValue.BitLength;
        return pointOffset;
    }
}
