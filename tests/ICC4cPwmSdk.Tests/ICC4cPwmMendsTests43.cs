using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using ICC4cPwmSdk.Device;
using ICC4cPwmSdk.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Xunit;

// The Ethernet board listens on the fixed port 30322, which two test classes cannot hold at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ICC4cPwmSdk.Tests;

/// <summary>
/// Vector pattern uploads and the Ethernet link of the ICC-4c board.
/// </summary>
public class ICC4cPwmMendsTests43
{
    private record Port(string Name) : IDevicePort
    {
        public int Id => 0;
        public string Vid => null;
        public string Pid => null;
    }

    private record IpPair(string IpAddress, int Port, string Id) : IIpAddressPortPair;

    [Fact]
    public void VectorPatternUploadedFromAStartIndexLandsOnThosePoints()
    {
        using var board = new FakeBoard();
        var controller = new Icc4CPwmDeviceController(new ElectronicProperties(new ElectronicType("ICC-4c"), "ICC4C001"), false);
        Assert.True(controller.Connect(new Port(board.PortName)));
        var points = Enumerable.Range(0, 12).Select(i => i * 0.25f).ToList();

        controller.SetInputSignalVectorPatternValues(EChannel.Channel1, points, 2);

        // Channel 1 with 12 points starts at point 12; start index 2 makes it point 14, byte 56.
        var memory = board.Memory[9728];
        Assert.Equal((14, 26), (board.GetInt(26882), board.GetInt(26883)));
        Assert.Equal(points, Enumerable.Range(0, 12).Select(i => BinaryPrimitives.ReadSingleBigEndian(memory.AsSpan(4 * (14 + i)))));
    }

    [Fact]
    public void EthernetAnswerArrivingInTwoSegmentsIsReadWhole()
    {
        using var board = new FakeBoard();
        board.SetInt(0, 14352500);
        using var link = new SplittingLink(board.PortName);
        var controller = new Icc4CPwmDeviceController(new ElectronicProperties(new ElectronicType("ICC-4c"), "ICC4C001"), true);

        Assert.True(controller.Connect(new IpPair("127.0.0.1", 30322, "board")));
        Assert.True(controller.ChangeModeToPro());
        Assert.Equal(14352500, controller.GetBoardFirmwareId());
        controller.Disconnect(false);
    }

    /// <summary>
    /// A network between the Ethernet port 30322 and the board that hands each answer of the board
    /// over in two segments: its first byte, and the rest a moment later.
    /// </summary>
    private sealed class SplittingLink : IDisposable
    {
        private readonly TcpListener _listener = new(IPAddress.Loopback, 30322);
        private readonly List<TcpClient> _clients = new();

        public SplittingLink(string boardPortName)
        {
            var boardPort = int.Parse(boardPortName.Split(':')[1]);
            _listener.Start();
            new Thread(() =>
            {
                try
                {
                    var client = _listener.AcceptTcpClient();
                    var board = new TcpClient("127.0.0.1", boardPort) { NoDelay = true };
                    client.NoDelay = true;
                    lock (_clients) _clients.AddRange(new[] { client, board });
                    new Thread(() => Pump(client.GetStream(), board.GetStream(), false)) { IsBackground = true }.Start();
                    Pump(board.GetStream(), client.GetStream(), true);
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        private static void Pump(NetworkStream from, NetworkStream to, bool split)
        {
            var buffer = new byte[4096];
            try
            {
                int count;
                while ((count = from.Read(buffer)) > 0)
                {
                    var first = split ? 1 : count;
                    to.Write(buffer, 0, first);
                    if (first == count) continue;
                    Thread.Sleep(50);
                    to.Write(buffer, first, count - first);
                }
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_clients) _clients.ForEach(client => client.Close());
        }
    }
}
