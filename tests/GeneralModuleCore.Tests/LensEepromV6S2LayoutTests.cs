using EepromDecodersModule.EepromDecoders;
using Xunit;

namespace GeneralModuleCore.Tests;

/// <summary>
/// Lens images built bit by bit (first bit = least significant bit of byte 0), laid out as the
/// version 6.2 decoder the platform registers (LensEepromV6S2StructureDecoder) reads them.
/// </summary>
public class LensEepromV6S2LayoutTests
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

    [Fact]
    public void Version62Image_SeriesCountAndPointsLineUpWithTheV6S2Layout()
    {
        var image = new byte[512];
        Put(image, 8, 8, 6);
        Put(image, 16, 8, 2);
        // Series count at bit 272 (stored minus one: 2 series), series from bit 276.
        Put(image, 272, 4, 1);
        Put(image, 276, 10, 350);
        Put(image, 286, 5, 0);
        Put(image, 291, 16, 21600 + 1200);
        Put(image, 307, 16, 33060);
        Put(image, 323, 10, 512);
        // Series 1 starts after 15 header bits and 2 points of 42 bits.
        Put(image, 375, 10, 450);

        // IsSupported is left out: it decodes into the version fields all decoders share, which
        // the other test class decodes into at the same time.
        var decoded = new LensEepromV62StructureDecoder().DecodeEeprom(image);
        var twin = new LensEepromV6S2StructureDecoder().DecodeEeprom(image);

        Assert.Equal(2, decoded.TemperatureSeries.Count);
        Assert.Equal(twin.TemperatureSeries.Count, decoded.TemperatureSeries.Count);
        Assert.Equal(new object[] { 1.0f, 1.0f, (ushort)512 }, decoded.TemperatureSeries[0].MeasurementSeriesPoints[0].Select(value => value.GetValue()));
        Assert.Equal(35.0f, (float)decoded.TemperatureSeries[1].Temperature.GetValue(), 3);
    }
}
