using System.Net;
using System.Net.Sockets;
using System.Text;
using GeneralModuleCore.Device.ElE4;
using GeneralModuleCore.Device.Gardasoft;
using LorsaLix.Device;
using Xunit;

namespace GeneralModuleCore.Tests;

/// <summary>
/// The ElE4 and text-protocol transporters identify a device on a loopback TCP port, the way the
/// platform's discovery and the SDKs use them.
/// </summary>
public class DeviceIdentificationTests
{
    public class ElE4Driver : AbstractElE4DeviceDriver, IElE4DeviceDriver
    {
        protected override void LogException(Exception exception)
        {
        }
    }

    public class ElE4Transporter : AbstractElE4GeneralTransporter<IElE4DeviceDriver>
    {
        public ElE4Transporter() => Driver = new ElE4Driver();

        public byte ConnectedFirmwareType => FirmwareType;
    }

    public class TextDriver : AbstractGardasoftGeneralDriver, IGardasoftGeneralDeviceDriver
    {
        protected override void LogException(Exception exception)
        {
        }
    }

    public class TextTransporter : AbstractGardasoftGeneralTransporter<IGardasoftGeneralDeviceDriver>
    {
        public TextTransporter() => Driver = new TextDriver();
    }

    private record Port(string Name) : IDevicePort
    {
        public int Id => 0;
        public string Vid => null;
        public string Pid => null;
    }

    /// <summary>
    /// Answers each message it receives with the scripted reply, or with nothing.
    /// </summary>
    private static (Port Port, Task Device) StartDevice(Dictionary<string, string> replies)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var device = Task.Run(async () =>
        {
            using var client = await listener.AcceptTcpClientAsync();
            var stream = client.GetStream();
            var buffer = new byte[256];
            int length;
            while ((length = await stream.ReadAsync(buffer)) > 0)
            {
                if (replies.TryGetValue(Encoding.ASCII.GetString(buffer, 0, length), out var reply))
                {
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(reply));
                }
            }

            listener.Stop();
        });
        return (new Port($"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}"), device);
    }

    [Fact]
    public void ElE4Transporter_HandshakesAndReadsFirmwareTypeAndSerialNumber()
    {
        var (port, device) = StartDevice(new() { ["Hi"] = "Hi", ["Y"] = "YA", ["Ns"] = "NsELE41234" });
        var transporter = new ElE4Transporter();

        Assert.True(transporter.Connect(port));
        Assert.Equal((byte)'A', transporter.ConnectedFirmwareType);
        Assert.Equal("ELE41234", transporter.GetElectronicSerialNumber());

        transporter.Disconnect();
        Assert.True(device.Wait(5000));
    }

    [Fact]
    public void TextTransporter_ReadsFirmwareVersionAndSerialNumber()
    {
        var (port, device) = StartDevice(new() { ["VERSION\r"] = "CL190 (HW01) V001\r\n", ["SERIALNUMBER\r"] = "SNAB75369\r\n" });
        var transporter = new TextTransporter();

        Assert.True(transporter.Connect(port));
        Assert.Equal("CL190 (HW01) V001", transporter.GetFirmwareVersion());
        Assert.Equal("SNAB75369", transporter.GetElectronicSerialNumber());

        transporter.Disconnect();
        Assert.True(device.Wait(5000));
    }
}
