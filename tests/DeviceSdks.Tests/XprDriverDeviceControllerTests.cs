using System.Buffers.Binary;
using GeneralModuleCore.Dtos;
using GeneralModuleCore.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Xunit;
using XprDriverModuleSdk.Device;
using XprDriverModuleSdk.Utils;

namespace DeviceSdks.Tests;

public class XprDriverDeviceControllerTests
{
    private static readonly ElectronicProperties Electronic = new(new ElectronicType("XPR-Driver"), "KB123456");

    /// <summary>
    /// The XPR driver board in pro mode: text lines ("Pro", "Simple") are logged and answered
    /// "OK"; register reads and writes go to registers (unknown registers answer status 3), memory
    /// reads and writes to memory blocks (0x0010 serial number, 0x1000 EEPROM, 9728 vectors).
    /// </summary>
    private sealed class Board
    {
        public readonly Dictionary<int, byte[]> Registers = new()
        {
            [0] = Int(1234), [1] = Int(5), [2] = Int('R'), [3] = Int(1), [4] = Int(2), [5] = Int(0), [6] = Int(3), [7] = Int(7),
            [8704] = Int(36)
        };
        public readonly Dictionary<int, byte[]> Memory = new() { [0x0010] = "KB123456"u8.ToArray(), [0x1000] = new byte[0x2000], [9728] = new byte[400] };
        public readonly List<string> Lines = [];
        public readonly FakeDevice Device;

        public Board()
        {
            "XPR20-07"u8.ToArray().CopyTo(Memory[0x1000], XprDriverSdkConstants.SerialNumberEepromIndex);
            Device = new FakeDevice(Serve);
        }

        public static byte[] Int(int value) => BitConverter.GetBytes(value).Reverse().ToArray();

        public int ReadInt(int register) => BinaryPrimitives.ReadInt32BigEndian(Registers[register]);

        public float ReadFloat(int register) => BinaryPrimitives.ReadSingleBigEndian(Registers[register]);

        private async Task Serve(Stream stream)
        {
            var crc = new CrcCcittManager();
            while (true)
            {
                var head = await FakeDevice.ReadExactly(stream, 2);
                if (head[0] > 0x20)
                {
                    Lines.Add($"{(char)head[0]}{(char)head[1]}" + await FakeDevice.ReadLine(stream));
                    await stream.WriteAsync("OK\r\n"u8.ToArray());
                    continue;
                }

                int command = head[0], count = head[1];
                var body = await FakeDevice.ReadExactly(stream, command switch { 1 => 2 * count, 2 => 6 * count, 3 => 6, _ => 6 + count } + 2);
                var data = new List<byte>();
                byte status = 0;
                for (var i = 0; i < count && command <= 2; i++)
                {
                    var address = BinaryPrimitives.ReadUInt16BigEndian(body.AsSpan(command == 1 ? 2 * i : 6 * i));
                    if (command == 2) Registers[address] = body.Skip(6 * i + 2).Take(4).ToArray();
                    else if (Registers.TryGetValue(address, out var word)) data.AddRange(word);
                    else (status, data) = (3, [.. data, 0, 0, 0, 0]);
                }

                if (command >= 3)
                {
                    var block = Memory[BinaryPrimitives.ReadUInt16BigEndian(body)];
                    var index = BinaryPrimitives.ReadInt32BigEndian(body.AsSpan(2));
                    if (command == 3) data.AddRange(block.Skip(index).Take(count));
                    else body.AsSpan(6, count).CopyTo(block.AsSpan(index));
                }

                byte[] answer = [(byte)command, (byte)count, status, .. data];
                var sum = crc.CrcCcitt16Bit(answer);
                await stream.WriteAsync(answer.Concat(new[] { (byte)(sum >> 8), (byte)sum }).ToArray());
            }
        }
    }

    [Fact]
    public void Controller_ConnectsInProModeAndIdentifiesBoardAndActuator()
    {
        var board = new Board();
        var controller = new XprDriverDeviceController(Electronic);

        Assert.True(controller.Connect(board.Device.Port));
        Assert.Equal("KB123456", controller.GetElectronicSerialNumber());
        Assert.Equal(["XPR-Driver", "KB123456", "1.2.3 (12-05-R)"], controller.GetElectronicProperties().Select(property => property.Property));
        controller.AssignProducts();
        var product = Assert.Single(controller.ProductTypesList);
        Assert.Equal(("XPR-20 (XPR-Driver)", "XPR20-07"), (product.Type.Type, product.SerialNumber));
        Assert.Equal(["XPR-20 (XPR-Driver)", "XPR20-07", "7"], controller.GetProductProperties(product).Select(property => property.Property));
        Assert.Equal(36, controller.ReadTemperature());

        ((IDeviceController)controller).Disconnect(true);
        Assert.Equal(["Pro", "Simple"], board.Lines);
        Assert.True(board.Device.Served.Wait(5000));
    }

    [Fact]
    public void Controller_WritesEepromBehindTheLockAndReparsesIt()
    {
        var board = new Board();
        var controller = new XprDriverDeviceController(Electronic);
        Assert.True(controller.Connect(board.Device.Port));
        board.Registers[8459] = Board.Int(0);

        controller.UnlockDeviceEepromWriting();
        Assert.Equal(0.434995f, board.ReadFloat(8458));
        controller.SetDeviceEepromBytes(4461, [1, 2, 3]);
        controller.LockDeviceEepromWriting();
        controller.ReparseDeviceEeprom();

        Assert.Equal(0f, board.ReadFloat(8458));
        Assert.Equal([0, 1, 2, 3, 0], controller.GetEepromBytes(4460, 5));
        Assert.Equal([1, 2, 3], board.Memory[0x1000][4461..4464]);
        ((IDeviceController)controller).Disconnect(false);
    }

    [Fact]
    public void Controller_UploadsArbitraryVectorsAndRunsThem()
    {
        var board = new Board();
        var controller = new XprDriverDeviceController(Electronic);
        Assert.True(controller.Connect(board.Device.Port));
        var values = Enumerable.Range(0, 12).Select(i => i * 0.5f).ToList();

        controller.WriteInputSystemStageArbitraryVector(EChannel.Channel1);
        controller.WriteArbitraryVectorValues(EChannel.Channel1, values);
        controller.WriteInputSignalArbitraryVectorSamplingFrequency(EChannel.Channel1, 10000f);
        controller.WriteInputSignalArbitraryVectorUnitType(EChannel.Channel1, EUnitType.MilliMeter);
        controller.WriteInputSignalArbitraryVectorRunning(false, true);

        Assert.Equal(105, board.ReadInt(16389));
        Assert.Equal((12, 24), (board.ReadInt(26882), board.ReadInt(26883)));
        var stored = Enumerable.Range(0, 12).Select(i => BinaryPrimitives.ReadSingleBigEndian(board.Memory[9728].AsSpan(48 + 4 * i)));
        Assert.Equal(values, stored);
        Assert.Equal(10000f, controller.ReadInputSignalArbitraryVectorSamplingFrequency(EChannel.Channel1));
        Assert.Equal((int)EUnitType.MilliMeter, board.ReadInt(26880));
        Assert.Equal((false, true), (controller.ReadInputSignalArbitraryVectorRunning(EChannel.Channel0), controller.ReadInputSignalArbitraryVectorRunning(EChannel.Channel1)));
        ((IDeviceController)controller).Disconnect(false);
    }

    [Fact]
    public void Controller_InDevelopmentMode_RunsOnTheSimulatedBoard()
    {
        XprDriverSdkConstants.IsDevelopment = true;
        try
        {
            var controller = new XprDriverDeviceController(Electronic);
            Assert.True(controller.Connect(new Port("COM3")));
            controller.AssignProducts();
            Assert.Equal("XPR-20 (XPR-Driver)", Assert.Single(controller.ProductTypesList).Type.Type);
            controller.SetDeviceEepromBytes(4461, [9]);
            Assert.Equal([9], controller.GetEepromBytes(4461, 1));
        }
        finally
        {
            XprDriverSdkConstants.IsDevelopment = false;
        }
    }
}
