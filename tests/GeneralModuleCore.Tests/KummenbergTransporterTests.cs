using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GeneralModuleCore.Device.Kummenberg;
using GeneralModuleCore.Device.Zendalin;
using GeneralModuleCore.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Xunit;

namespace GeneralModuleCore.Tests;

/// <summary>
/// A board driver and transporter shaped like the SDKs' ones, talking to a fake board on a
/// loopback TCP port.
/// </summary>
public class KummenbergTransporterTests
{
    public enum BoardRegisters
    {
        [Description("int")] ErrorFlags = 8,
        [Description("float")] Temperature = 8704,
        [Description("int")] Locked = 8458
    }

    public class BoardDriver : AbstractKummenbergComPortDeviceDriver;

    public class Overheated : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType => EDeviceErrorType.Warning;
        public int Code => 0x04;
    }

    public class BoardTransporter : AbstractKummenbergSpecificDeviceTransporter<BoardDriver, IKummenbergDeviceDriver, BoardRegisters>
    {
        protected override IEnumerable<IDeviceErrorState> SpecificDeviceErrorList => [new Overheated()];

        public float ReadTemperature() => GetSingleRegisterValueFloat(BoardRegisters.Temperature);

        public int ReadLocked() => GetSingleRegisterValueInt(BoardRegisters.Locked);

        public void WriteTemperature(float value) => SetRegisterValue(BoardRegisters.Temperature, value);
    }

    private record Port(string Name) : IDevicePort
    {
        public int Id => 0;
        public string Vid => null;
        public string Pid => null;
    }

    /// <summary>
    /// Answers mode lines with "OK", register reads from its table (unknown ones with status 3),
    /// register writes into the table and memory reads from block 0x0010 (the serial number).
    /// </summary>
    private static async Task RunFakeBoard(TcpListener listener, Dictionary<int, byte[]> registers)
    {
        using var client = await listener.AcceptTcpClientAsync();
        var stream = client.GetStream();
        var crc = new CrcCcittManager();
        var buffer = new byte[512];
        while (true)
        {
            var length = await stream.ReadAsync(buffer);
            if (length == 0)
            {
                return;
            }

            byte[] answer;
            if (buffer[0] > 0x20)
            {
                answer = Encoding.ASCII.GetBytes("OK\r\n");
            }
            else
            {
                var command = buffer[0];
                int count = buffer[1];
                var data = new List<byte>();
                byte status = 0;
                for (var i = 0; i < count && command == 0x01; i++)
                {
                    var address = (buffer[2 + 2 * i] << 8) | buffer[3 + 2 * i];
                    if (registers.TryGetValue(address, out var word)) data.AddRange(word);
                    else { status = 3; data.AddRange(new byte[4]); }
                }

                for (var i = 0; i < count && command == 0x02; i++)
                {
                    registers[(buffer[2 + 6 * i] << 8) | buffer[3 + 6 * i]] = buffer.Skip(4 + 6 * i).Take(4).ToArray();
                }

                if (command == 0x03)
                {
                    data.AddRange(Encoding.ASCII.GetBytes("KB123456").Take(count));
                }

                answer = new byte[] { command, (byte)count, status }.Concat(data).ToArray();
                var sum = crc.CrcCcitt16Bit(answer);
                answer = answer.Concat(new[] { (byte)(sum >> 8), (byte)sum }).ToArray();
            }

            await stream.WriteAsync(answer);
        }
    }

    [Fact]
    public void Transporter_ReadsAndWritesBoardRegistersAndErrorFlags()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var registers = new Dictionary<int, byte[]>
        {
            [0] = new byte[] { 0x00, 0xD2, 0xD1, 0x24 },
            [8] = new byte[] { 0, 0, 0, 0x06 },
            [8704] = BitConverter.GetBytes(36.5f).Reverse().ToArray()
        };
        var board = RunFakeBoard(listener, registers);
        var transporter = new BoardTransporter();

        Assert.True(transporter.Connect(new Port($"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}")));
        Assert.True(transporter.ChangeModeToPro());
        Assert.Equal("KB123456", transporter.GetElectronicSerialNumber());
        Assert.Equal(13816100, transporter.GetBoardFirmwareId());
        Assert.Equal(36.5f, transporter.ReadTemperature());
        Assert.IsType<Overheated>(Assert.Single(transporter.GetDeviceErrorStates()));

        transporter.WriteTemperature(40f);
        transporter.ResetErrorFlags();
        Assert.Equal(40f, transporter.ReadTemperature());
        Assert.Empty(transporter.GetDeviceErrorStates());
        var refused = Assert.Throws<ZendalinErrorException>(() => transporter.ReadLocked());
        Assert.Equal((int)EZendalinErrorCodes.UnknownRegister, refused.ErrorCode);

        transporter.Disconnect();
        Assert.False(transporter.IsConnected());
        Assert.True(board.Wait(5000));
        listener.Stop();
    }
}
