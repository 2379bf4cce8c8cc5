using System.Text;
using ElE4ModuleSdk.Device;
using ElE4ModuleSdk.Dtos;
using LorsaLix.Dtos;
using Xunit;

namespace DeviceSdks.Tests;

public class ElE4DeviceControllerTests
{
    /// <summary>
    /// An ElE4 board that keeps the focal power code and answers the range with fixed codes;
    /// every command it reads is logged with its payload in hex.
    /// </summary>
    private static FakeDevice StartBoard(byte firmwareType, short maxCode, short minCode, List<string> log) => new(async stream =>
    {
        short focalPowerCode = 0;
        while (true)
        {
            var first = Encoding.ASCII.GetString(await FakeDevice.ReadExactly(stream, 1));
            var command = first == "Y" ? "Y" : first + Encoding.ASCII.GetString(await FakeDevice.ReadExactly(stream, first == "H" || first == "N" ? 1 : 3));
            var payload = command is "PwDA" or "PwTA" ? await FakeDevice.ReadExactly(stream, 4) : [];
            log.Add(command + Convert.ToHexString(payload));
            byte[] reply = command switch
            {
                "Hi" => "Hi"u8.ToArray(),
                "Y" => [(byte)'Y', firmwareType],
                "MwCA" => Encoding.ASCII.GetBytes("MCA").Concat(new byte[9]).ToArray(),
                "MwDA" => Encoding.ASCII.GetBytes("MDA").Concat(new byte[4]).ToArray(),
                "PrDA" => [(byte)'P', (byte)'D', (byte)(focalPowerCode >> 8), (byte)focalPowerCode, 0, 0, 0, 0],
                "PwTA" => [(byte)'P', (byte)'T', 0, (byte)(maxCode >> 8), (byte)maxCode, (byte)(minCode >> 8), (byte)minCode, 0, 0, 0, 0],
                _ => []
            };
            if (command == "PwDA") focalPowerCode = (short)((payload[0] << 8) | payload[1]);
            await stream.WriteAsync(reply);
        }
    });

    [Theory]
    [InlineData((byte)'A', 1500)] // legacy firmware: code = (D + 5) * 200
    [InlineData((byte)0x00, 500)] // any other firmware: code = D * 200
    public void Controller_SetsFocalPowerModeAndDiopterAndReadsRange(byte firmwareType, int codeOfTwoAndAHalf)
    {
        var log = new List<string>();
        var offset = firmwareType == 'A' ? 1000 : 0;
        var board = StartBoard(firmwareType, (short)(offset + 600), (short)(offset - 400), log);
        var controller = new ElE4DeviceController(new ElectronicProperties(new ElectronicType("ElE4Driver"), "ELE41234"));

        Assert.True(controller.Connect(board.Port));
        controller.SetMode(EElE4Mode.FocalPower);
        controller.SetDiopter(2.5f);
        Assert.Equal(2.5f, controller.GetDiopter());
        var limits = controller.GetMinimumMaximumFocalPower();
        Assert.Equal((-2.0, 3.0), (limits.FocalPowerMin, limits.FocalPowerMax));

        Assert.Equal(["Hi", "Y", "MwCA", $"PwDA{codeOfTwoAndAHalf:X4}0000", "PrDA", "PwTA02D00140"], log);
        controller.Disconnect();
        Assert.False(controller.IsConnected());
        Assert.True(board.Served.Wait(5000));
    }

    [Fact]
    public void Controller_SetsCurrentModeAndRejectsModeWithoutCommand()
    {
        var log = new List<string>();
        var board = StartBoard(0, 0, 0, log);
        var controller = new ElE4DeviceController(new ElectronicProperties(new ElectronicType("ElE4Driver"), "ELE41234"));
        Assert.True(controller.Connect(board.Port));

        Assert.Throws<ArgumentOutOfRangeException>(() => controller.SetMode((EElE4Mode)7));
        controller.SetMode(EElE4Mode.Current);
        Assert.Equal("MwDA", log.Last());
        controller.Disconnect();
        Assert.True(board.Served.Wait(5000));
    }
}
