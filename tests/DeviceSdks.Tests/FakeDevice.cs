using System.Net;
using System.Net.Sockets;
using LorsaLix.Device;

namespace DeviceSdks.Tests;

public record Port(string Name, int Id = 0) : IDevicePort
{
    public string Vid => null;
    public string Pid => null;
}

/// <summary>
/// A device on a loopback TCP port ("127.0.0.1:port", which the drivers open as a TCP link): serve
/// gets the stream of the one connection and answers what it reads until the peer closes.
/// </summary>
public sealed class FakeDevice
{
    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);

    public FakeDevice(Func<Stream, Task> serve)
    {
        _listener.Start();
        Served = Task.Run(async () =>
        {
            try
            {
                using var client = await _listener.AcceptTcpClientAsync();
                await serve(client.GetStream());
            }
            catch (EndOfStreamException)
            {
            }
            finally
            {
                _listener.Stop();
            }
        });
    }

    public int TcpPort => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public Port Port => new($"127.0.0.1:{TcpPort}");

    public Task Served { get; }

    public static async Task<byte[]> ReadExactly(Stream stream, int length)
    {
        var buffer = new byte[length];
        await stream.ReadExactlyAsync(buffer);
        return buffer;
    }

    public static async Task<string> ReadLine(Stream stream, char end = '\n')
    {
        var line = new List<byte>();
        while (true)
        {
            var b = (await ReadExactly(stream, 1))[0];
            if (b == end) return System.Text.Encoding.ASCII.GetString(line.ToArray()).TrimEnd('\r');
            line.Add(b);
        }
    }
}
