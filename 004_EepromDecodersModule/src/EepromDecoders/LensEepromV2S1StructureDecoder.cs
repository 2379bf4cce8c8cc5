/*
 * Decodes lens EEPROM images of version 2, subversion 1 into header fields and temperature
 * measurement series. The constructor builds a fixed list of header fields whose bit offsets run
 * back to back from bit 0 to bit 191. DecodeEeprom reads these fields through the base class and
 * takes the series count from them. It then has the base decode that many series, and the base
 * calls back into DecodeMeasurementSeriesPoint for each point. IsSupported decides from the
 * version fields alone whether an image has this layout.
 */
using EepromDecodersModule.Dto;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EepromDecodersModule.EepromDecoders;

public class LensEepromV2S1StructureDecoder : AbstractLensEepromDecoder
{
    /// <summary>
    /// Header field layout, built once in the constructor and passed to the base decoding for every
    /// image.
    /// </summary>
    private List<EepromValue> EepromHeader;

    /// <summary>
    /// 191 equals the end of the last header field: 187 plus its 4 bits.
    /// </summary>
    public LensEepromV2S1StructureDecoder() : base(true, 191)
    {
        EepromHeader = new List<EepromValue>();

        EepromHeader.Add(new EepromValue(name:"Version CRC", 
            startIndex: 0,
            bitLength: 8,
            valueType:EValueType.Uint16,
            func:(value) =>  value));
        

        // Version and SubVersion come from the base class. New instances are made here so the
        // header entries get their own Bytes buffers, apart from the ones IsSupported fills.
        EepromHeader.Add(new EepromValue(name: Version.Name,
            startIndex: Version.StartIndex,
            bitLength: Version.BitLength,
            valueType: Version.ValueType,
            func: Version.Func));
        EepromHeader.Add(new EepromValue(name: SubVersion.Name,
            startIndex: SubVersion.StartIndex,
            bitLength: SubVersion.BitLength,
            valueType: SubVersion.ValueType,
            func: SubVersion.Func));

        // Offsets are in bits and follow on without gaps. For example, 24 + 16 = 40 for the serial
        // number, and 40 + 64 = 104 for the next field.
        EepromHeader.Add(new EepromValue(name: "DataCRC",
            startIndex: 24,
            bitLength: 16,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        EepromHeader.Add(new EepromValue(name: "Serial number",
            startIndex: 40,
            bitLength: 64,
            valueType: EValueType.String,
            func: (value) =>  value));
        EepromHeader.Add(new EepromValue(name: "Part configuration",
            startIndex: 104,
            bitLength: 8,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        EepromHeader.Add(new EepromValue(name: "Part Configuration Version",
            startIndex: 112,
            bitLength: 8,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        EepromHeader.Add(new EepromValue(name: "Temperature time constant rising",
            startIndex: 120,
            bitLength: 8,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        EepromHeader.Add(new EepromValue(name: "Temperature time constant falling",
            startIndex: 128,
            bitLength: 8,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        // These four fields take 9 bits each, so they start at 136, 145, 154 and 163, off byte
        // boundaries. Each gets a 2-byte buffer.
        EepromHeader.Add(new EepromValue(name: "Max positive current",
            startIndex: 136,
            bitLength: 9,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        EepromHeader.Add(new EepromValue(name: "Max negative current",
            startIndex: 145,
            bitLength: 9,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        EepromHeader.Add(new EepromValue(name: "Absolute max positive current",
            startIndex: 154,
            bitLength: 9,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        EepromHeader.Add(new EepromValue(name: "Absolute max negative current",
            startIndex: 163,
            bitLength: 9,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        
        EepromHeader.Add(new EepromValue(name: "Max damage temperature",
            startIndex: 172,
            bitLength: 7,
            valueType: EValueType.Uint16,
            func: (value) =>  value));
        // Stored with an offset of 100, so a raw 80 yields -20. The subtraction gives an int, not
        // a ushort.
        EepromHeader.Add(new EepromValue(name: "Min operating temperature",
            startIndex: 179,
            bitLength: 8,
            valueType: EValueType.Uint16,
            func: (value) => (UInt16)value - 100));

        // A 4-bit count stored minus one, so raw 0 to 15 means 1 to 16 series. The result is a
        // boxed int.
        EepromHeader.Add(new EepromValue(name: "Number of series",
            startIndex: 187,
            bitLength: 4,
            valueType: EValueType.Uint16,
            func: (value) => (UInt16)value + 1));

    }
    public override LensEepromStructure DecodeEeprom(byte[] bytes)
    {
        var eepromKeyValues = DecodeEepromKeyValues(bytes, EepromHeader);
        // Single needs exactly one field with this name, so renaming or duplicating it in the
        // header breaks decoding. The (int) cast below works because this field's Func returns an
        // int.
        var numberOfSeries = eepromKeyValues.Single(eepromValue => eepromValue.Name.Equals("Number of series")).GetValue();
        var temperatureSeries = DecodeTemperatureSeries(bytes, (int)numberOfSeries, 10, 4);

        return new LensEepromStructure(eepromKeyValues, temperatureSeries);


    }
    protected override int DecodeMeasurementSeriesPoint(int seriesOffset, int pointOffset, BitArray bits,
            TemperatureSeries temperatureSeries)
    {

        // The point's bit position combines the series start from the base class, the series
        // offset and the running offset within the series.
        MeasurementSeriesPointV2 measurementSeriesPoint = new MeasurementSeriesPointV2(TemperatureSeriesStartIndex+seriesOffset, pointOffset);

        DecodeValue(bits, measurementSeriesPoint.FocalPower);
        DecodeValue(bits, measurementSeriesPoint.Current);
        temperatureSeries.MeasurementSeriesPoints.Add(new List<EepromValue>() { measurementSeriesPoint.FocalPower, measurementSeriesPoint.Current });
        // Advances past the 12-bit focal power and the 16-bit current, so successive points sit at
        // offsets 0, 28, 56 and so on.
        pointOffset += measurementSeriesPoint.Current.BitLength + measurementSeriesPoint.FocalPower.BitLength;

        return pointOffset;
    }

    public override List<EepromValue> DecodeEepromHeader(byte[] bytes)
    {
        return DecodeEepromKeyValues(bytes, EepromHeader);
    }

    public override bool IsSupported(byte[] bytes)
    {
        var bits = PreprocessByteArray(bytes);

        // Decoding writes into the base class's Version and SubVersion instances, so afterwards
        // they hold the values of the last image checked.
        DecodeValue(bits, Version);
        DecodeValue(bits, SubVersion);

        // Only version 2 with subversion 1 is accepted. Any other pair returns false.
        return ((UInt16)Version.GetValue() == 2) && ((UInt16)SubVersion.GetValue() == 1);
    }
   
}
