using System.Text;
using EepromDecodersModule.Dto;
using EepromDecodersModule.EepromDecoders;
using GeneralModuleCore.Services;
using Xunit;

namespace GeneralModuleCore.Tests;

/// <summary>
/// Builds lens EEPROM images bit by bit (first bit = least significant bit of byte 0) and decodes
/// them with the decoders the lens modules register.
/// </summary>
public class LensEepromDecoderTests
{
    private static void Put(byte[] image, int startBit, int bitLength, long value)
    {
        for (var i = 0; i < bitLength; i++)
        {
            if (((value >> i) & 1) != 0)
            {
                image[(startBit + i) / 8] |= (byte)(1 << ((startBit + i) % 8));
            }
        }
    }

    private static void PutText(byte[] image, int startBit, string text)
    {
        for (var i = 0; i < text.Length; i++)
        {
            Put(image, startBit + 8 * i, 8, text[i]);
        }
    }

    private static object Value(List<EepromValue> values, string name) => values.Single(value => value.Name == name).GetValue();

    private static void PutCrc(byte[] image, int crcByte, int start, int length)
    {
        var crc = new CrcCcittManager().CrcCcitt16Bit(image.Skip(start).Take(length).ToArray());
        image[crcByte] = (byte)crc;
        image[crcByte + 1] = (byte)(crc >> 8);
    }

    [Fact]
    public void Version2Image_DecodesHeaderAndTemperatureSeries()
    {
        var image = new byte[256];
        Put(image, 8, 8, 2);
        Put(image, 16, 8, 1);
        PutText(image, 40, "LENS0001");
        Put(image, 136, 9, 300);
        Put(image, 179, 8, 80);
        Put(image, 187, 4, 1);
        // Series 0 at bit 191: 25.0 °C, 2 points; series 1 follows after 14 + 2 * 28 bits.
        Put(image, 191, 10, 350);
        Put(image, 201, 4, 0);
        Put(image, 205, 12, 1000);
        Put(image, 217, 16, 12345);
        Put(image, 233, 12, 1400);
        Put(image, 245, 16, 20000);
        Put(image, 261, 10, 450);
        Put(image, 271, 4, 0);
        Put(image, 275, 12, 1800);

        var decoder = new LensEepromV2S1StructureDecoder();
        Assert.True(decoder.IsSupported(image));
        var decoded = decoder.DecodeEeprom(image);

        Assert.Equal("LENS0001", Value(decoded.EepromValues, "Serial number"));
        Assert.Equal((ushort)300, Value(decoded.EepromValues, "Max positive current"));
        Assert.Equal(-20, Value(decoded.EepromValues, "Min operating temperature"));
        Assert.Equal(2, decoded.TemperatureSeries.Count);
        Assert.Equal(25.0f, (float)decoded.TemperatureSeries[0].Temperature.GetValue(), 3);
        Assert.Equal(new[] { 0.0f, 123.45f, 2.0f, 200.0f },
            decoded.TemperatureSeries[0].MeasurementSeriesPoints.SelectMany(point => point).Select(value => (float)value.GetValue()));
        Assert.Equal(35.0f, (float)decoded.TemperatureSeries[1].Temperature.GetValue(), 3);
        Assert.Equal(4.0f, (float)decoded.TemperatureSeries[1].MeasurementSeriesPoints[0][0].GetValue(), 3);
        Assert.False(new LensEepromV4S1StructureDecoder().IsSupported(image));
    }

    [Fact]
    public void Version4Image_DecodesFeedbackSignalOfItsPoints()
    {
        var image = new byte[256];
        Put(image, 8, 8, 4);
        Put(image, 16, 8, 1);
        Put(image, 221, 25, 1_000_000);
        Put(image, 274, 4, 0);
        Put(image, 278, 10, 300);
        Put(image, 288, 5, 0);
        Put(image, 293, 16, 21600 + 1200);
        Put(image, 309, 25, 2600);

        var decoded = new LensEepromV4S1StructureDecoder().DecodeEeprom(image);

        Assert.Equal(1_000_000, Value(decoded.EepromValues, "Min optical feedback"));
        var series = Assert.Single(decoded.TemperatureSeries);
        Assert.Equal(2, series.MeasurementSeriesPoints.Count);
        Assert.Equal(1.0f, (float)series.MeasurementSeriesPoints[0][0].GetValue(), 3);
        Assert.Equal(100.0f, (float)series.MeasurementSeriesPoints[0][1].GetValue(), 3);
    }

    [Fact]
    public void Version6Image_ReportsSmartStepCrc()
    {
        var image = new byte[512];
        Put(image, 8, 8, 6);
        Put(image, 16, 8, 4);
        PutText(image, 48, "AB");
        Put(image, 296, 4, 0);
        Put(image, 300, 10, 350);
        Put(image, 310, 5, 0);
        Put(image, 315, 16, 21600);
        Put(image, 331, 16, 33060);
        Put(image, 347, 10, 512);
        image[300] = 0x5A;
        PutCrc(image, 256, 258, 254);

        var decoder = new LensEepromV6S4StructureDecoder();
        Assert.True(decoder.IsSupported(image));
        var decoded = decoder.DecodeEeprom(image);

        Assert.Equal("OK", Value(decoded.EepromValues, "SmartStep Block CRC Status"));
        Assert.StartsWith("41-42-00", (string)Value(decoded.EepromValues, "Serial number"));
        var point = decoded.TemperatureSeries.Single().MeasurementSeriesPoints[0];
        Assert.Equal(new object[] { 0.0f, 1.0f, (ushort)512 }, point.Select(value => value.GetValue()));

        image[300] ^= 0xFF;
        Assert.Equal("NOK", Value(decoder.DecodeEeprom(image).EepromValues, "SmartStep Block CRC Status"));
    }

    [Fact]
    public void Version63Image_TemperaturesAndDriftParametersScaleTheirRawCounts()
    {
        var image = new byte[512];
        Put(image, 8, 8, 6);
        Put(image, 16, 8, 3);
        // Raw 80 stands for -20 °C, as in the other layouts that store the temperature plus 100.
        Put(image, 177, 8, 80);
        // Raw 350 stands for 350 / 10 - 10 = 25 °C, raw 500 for 500 / 20 = 25 time units.
        Put(image, 185, 10, 350);
        Put(image, 235, 9, 500);

        var decoded = new LensEepromV63StructureDecoder().DecodeEeprom(image);

        Assert.Equal(-20, Convert.ToInt32(Value(decoded.EepromValues, "Min operating temperature")));
        Assert.Equal(25.0, Convert.ToDouble(Value(decoded.EepromValues, "Drift Parameter Temperature")), 3);
        Assert.Equal(25.0, Convert.ToDouble(Value(decoded.EepromValues, "Drift time constant 1 up")), 3);
    }

    [Fact]
    public void Version16Image_DecodesSectionsCalibrationBlocksAndSmartStepCrc()
    {
        var image = new byte[256];
        Put(image, 8, 8, 16);
        Put(image, 16, 8, 1);
        Put(image, 144, 16, 32);
        Put(image, 160, 16, 100);
        // Data section at byte 32: parameter block at byte 40, one calibration block at byte 64.
        Put(image, 256 + 16, 16, 40);
        Put(image, 256 + 32, 16, 64);
        Put(image, 256 + 48, 8, 1);
        Put(image, 320 + 16, 16, 240);
        // Calibration block: type 1, 25.00 °C, 2 points of current and focal power.
        Put(image, 512, 8, 1);
        Put(image, 520, 16, 12500);
        Put(image, 536, 8, 2);
        Put(image, 544, 24, 8_004_000);
        Put(image, 568, 24, 8_400_000);
        Put(image, 592, 24, 8_000_000);
        Put(image, 616, 24, 7_600_000);
        // Smart-step block after the last point (byte 80): CRC, then one series of 50 bytes.
        Put(image, 85 * 8, 8, 1);
        image[100] = 0x33;
        PutCrc(image, 80, 82, 54);

        var decoder = new LensEepromV16S0S1StructureDecoder();
        Assert.True(decoder.IsSupported(image));
        Assert.Equal(132, decoder.DecodeNumberOfBytesInEeprom(image));
        var decoded = decoder.DecodeEeprom(image);

        Assert.Equal(-240, Value(decoded.EepromValues, "Max negative current"));
        var series = (TemperatureSeriesEepromV16)decoded.TemperatureSeries.Single();
        Assert.Equal(EOriginOfDataSeries.BatchCharacterizationMeasurement, series.CalibrationBlockType.GetValue());
        Assert.Equal(25.0f, (float)series.Temperature.GetValue(), 3);
        Assert.Equal(new[] { 10.0f, 1.0f, -10.0f, 0.0f },
            series.MeasurementSeriesPoints.SelectMany(point => point).Select(value => (float)value.GetValue()));
        Assert.Equal("OK", Value(decoded.EepromValues, "SmartStep Block CRC Status"));

        image[100] = 0x34;
        Assert.Equal("NOK", Value(decoder.DecodeEeprom(image).EepromValues, "SmartStep Block CRC Status"));
    }
}
