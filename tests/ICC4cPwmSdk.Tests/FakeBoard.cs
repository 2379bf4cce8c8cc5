using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GeneralModuleCore.Services;

namespace ICC4cPwmSdk.Tests;

/// <summary>
/// A four-channel board on a loopback TCP port, speaking the pro-mode protocol of
/// AbstractZendalinDeviceTransporter. Device registers (8450-8459, 8704-8705) and the device
/// EEPROM (block 0x1000) belong to the channel selected in register 4104; the EEPROM takes writes
/// only while its lock register holds the unlock value. Unknown registers are refused (status 3).
/// </summary>
internal sealed class FakeBoard : IDisposable
{
    private const int ActiveChannel = 4104, DeviceEepromLock = 8458, Reparse = 8459, DeviceEeprom = 0x1000;

    private readonly TcpListener _listener;
    private readonly CrcCcittManager _crc = new();
    private TcpClient _client;
    private volatile bool _stopped;

    public readonly Dictionary<int, byte[]> Registers = new();
    public readonly Dictionary<int, byte[]> Memory = new() { [0x0010] = Encoding.ASCII.GetBytes("ICC4C001"), [9728] = new byte[4096] };
    public readonly List<string> Lines = new();
    public int Reparses;

    public FakeBoard(int port = 0)
    {
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        // A thread of its own: a handler blocked on a client that never disconnects must not hold a pool thread.
        new Thread(Serve) { IsBackground = true }.Start();
        for (var channel = 0; channel < 4; channel++) Memory[DeviceEeprom + 0x10000 * channel] = new byte[256];
    }

    public string PortName => $"127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}";

    public void SetInt(int address, int value) => Registers[address] = Word(w => BinaryPrimitives.WriteInt32BigEndian(w, value));

    public void SetFloat(int address, float value) => Registers[address] = Word(w => BinaryPrimitives.WriteSingleBigEndian(w, value));

    public int GetInt(int address) => BinaryPrimitives.ReadInt32BigEndian(Registers[address]);

    public float GetFloat(int address) => BinaryPrimitives.ReadSingleBigEndian(Registers[address]);

    /// <summary>Device register of a channel, as Registers holds it.</summary>
    public static int OnChannel(int address, int channel) => address + 0x10000 * channel;

    public void DropClient() => _client?.Close();

    public void Dispose()
    {
        _stopped = true;
        _listener.Stop();
        _client?.Close();
    }

    private static byte[] Word(Action<byte[]> write)
    {
        var word = new byte[4];
        write(word);
        return word;
    }

    private void Serve()
    {
        while (true)
        {
            try
            {
                _client = _listener.AcceptTcpClient();
                Handle(_client.GetStream());
            }
            catch (Exception) when (!_stopped) { }
            catch (Exception) { return; }
        }
    }

    private void Handle(NetworkStream stream)
    {
        var first = new byte[1];
        while (stream.Read(first) == 1)
        {
            if (first[0] > 0x20)
            {
                var line = new StringBuilder().Append((char)first[0]);
                while (line[^1] != '\n') line.Append((char)Read(stream, 1)[0]);
                lock (Lines) Lines.Add(line.ToString().Trim());
                if (line.ToString() != "Dfu\r\n") stream.Write(Encoding.ASCII.GetBytes("OK\r\n"));
                continue;
            }

            var command = first[0];
            int count = Read(stream, 1)[0];
            var body = Read(stream, command switch { 1 => 2 * count, 2 => 6 * count, 3 => 6, _ => 6 + count });
            Read(stream, 2);
            var (status, data) = Answer(command, count, body);
            var answer = new byte[] { command, (byte)count, status }.Concat(data).ToArray();
            var crc = _crc.CrcCcitt16Bit(answer);
            stream.Write(answer.Concat(new[] { (byte)(crc >> 8), (byte)crc }).ToArray());
        }
    }

    private (byte, byte[]) Answer(byte command, int count, byte[] body)
    {
        var channel = Registers.TryGetValue(ActiveChannel, out var selected) ? (int)BinaryPrimitives.ReadSingleBigEndian(selected) : 0;
        int Key(int address) => address is >= 8450 and <= 8459 or 8704 or 8705 ? OnChannel(address, channel) : address;
        var block = command >= 3 ? BinaryPrimitives.ReadUInt16BigEndian(body) : 0;
        var memoryKey = block == DeviceEeprom ? OnChannel(DeviceEeprom, channel) : block;
        var index = command >= 3 ? BinaryPrimitives.ReadInt32BigEndian(body.AsSpan(2)) : 0;
        switch (command)
        {
            case 1:
                var words = new List<byte>();
                byte status = 0;
                for (var i = 0; i < count; i++)
                {
                    var address = BinaryPrimitives.ReadUInt16BigEndian(body.AsSpan(2 * i));
                    if (address == Reparse) Reparses++;
                    if (Registers.TryGetValue(Key(address), out var word) || address == Reparse) words.AddRange(word ?? new byte[4]);
                    else { status = 3; words.AddRange(new byte[4]); }
                }
                return (status, words.ToArray());
            case 2:
                for (var i = 0; i < count; i++)
                    Registers[Key(BinaryPrimitives.ReadUInt16BigEndian(body.AsSpan(6 * i)))] = body.Skip(6 * i + 2).Take(4).ToArray();
                return (0, Array.Empty<byte>());
            case 3:
                return (0, Memory[memoryKey].Skip(index).Take(count).ToArray());
            default:
                var unlocked = Registers.TryGetValue(OnChannel(DeviceEepromLock, channel), out var lockWord)
                    && BinaryPrimitives.ReadSingleBigEndian(lockWord) == 0.434995f;
                if (block == DeviceEeprom && !unlocked) return (5, Array.Empty<byte>());
                body.Skip(6).ToArray().CopyTo(Memory[memoryKey], index);
                return (0, Array.Empty<byte>());
        }
    }

    private static byte[] Read(NetworkStream stream, int length)
    {
        var bytes = new byte[length];
        stream.ReadExactly(bytes);
        return bytes;
    }
}
