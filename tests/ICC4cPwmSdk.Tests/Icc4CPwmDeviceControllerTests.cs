using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GeneralModuleCore.Device.Errors;
using GeneralModuleCore.Device.Zendalin;
using ICC4cPwmSdk.Device;
using ICC4cPwmSdk.Device.Errors;
using ICC4cPwmSdk.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Xunit;

namespace ICC4cPwmSdk.Tests;

/// <summary>
/// The controller as the platform uses it, against a fake board on a loopback TCP port.
/// </summary>
public class Icc4CPwmDeviceControllerTests
{
    private record Port(string Name) : IDevicePort
    {
        public int Id => 0;
        public string Vid => null;
        public string Pid => null;
    }

    private record IpPair(string IpAddress, int Port, string Id) : IIpAddressPortPair;

    private static Icc4CPwmDeviceController Connect(FakeBoard board)
    {
        var controller = new Icc4CPwmDeviceController(new ElectronicProperties(new ElectronicType("ICC-4c"), "ICC4C001"), false);
        Assert.True(controller.Connect(new Port(board.PortName)));
        return controller;
    }

    [Fact]
    public void Connection_SwitchesModesReconnectsAndCleansUpOnDisconnect()
    {
        using var board = new FakeBoard();
        var controller = Connect(board);

        Assert.True(controller.IsConnected());
        Assert.Equal("ICC4C001", controller.GetElectronicSerialNumber());
        Assert.True(controller.ChangeModeToSimple());
        Assert.True(controller.GoToDfuMode());
        Assert.True(controller.Reconnect());
        Assert.True(controller.ChangeModeToPro());
        controller.Disconnect();

        Assert.False(controller.IsConnected());
        Assert.Equal(new[] { "Pro", "Simple", "Dfu", "Pro", "Simple" }, board.Lines);
    }

    [Fact]
    public void Connection_OverEthernetReachesTheBoardOnItsPort()
    {
        using var board = new FakeBoard(30322);
        board.SetInt(0, 14352500);
        var controller = new Icc4CPwmDeviceController(new ElectronicProperties(new ElectronicType("ICC-4c"), "ICC4C001"), true);

        Assert.True(controller.Connect(new IpPair("127.0.0.1", 30322, "board")));
        Assert.True(controller.ChangeModeToPro());
        Assert.Equal(14352500, controller.GetBoardFirmwareId());
        controller.Disconnect(false);
    }

    [Fact]
    public void Identity_GroupsChannelsIntoProductsAndDescribesTheBoard()
    {
        using var board = new FakeBoard();
        new[] { 14352500, 3, 'B', 1, 2, 5, 7 }.Select((value, i) => (value, i)).ToList().ForEach(r => board.SetInt(r.i, r.value));
        new[] { EConnectedDeviceType.XPR20, EConnectedDeviceType.XPR20_2CH, EConnectedDeviceType.EL1030, EConnectedDeviceType.DISCONNECTED }
            .Select((type, i) => (type, i)).ToList().ForEach(r => board.SetInt(9492 + r.i, (int)r.type));
        Encoding.UTF8.GetBytes("XPR00001").CopyTo(board.Memory[FakeBoard.OnChannel(0x1000, 0)], 0);
        Encoding.UTF8.GetBytes("EL103001").CopyTo(board.Memory[FakeBoard.OnChannel(0x1000, 2)], 0);
        var controller = Connect(board);

        controller.AssignProducts();

        var xpr = new ProductProperties(new ProductType("XPR-20 (ICC-4c/PWM)"), "XPR00001");
        var lens = new ProductProperties(new ProductType("EL-10-30 (ICC-4c/PWM)"), "EL103001");
        Assert.Equal(new[] { xpr, lens }, controller.ProductTypesList);
        Assert.Equal(new[] { EChannel.Channel0, EChannel.Channel1 }, controller.GetChannels(xpr));
        Assert.Equal(EConnectedDeviceType.EL1030, controller.GetProductType(EChannel.Channel2));
        Assert.Equal(new[] { "EL-10-30 (ICC-4c/PWM)", "EL103001", "2" }, controller.GetProductProperties(lens).Select(p => p.Property));
        Assert.Equal(new[] { "ICC-4c", "ICC4C001", "1.2.7 (143525-03-B)" }, controller.GetElectronicProperties().Select(p => p.Property));
    }

    [Fact]
    public void LensDrive_StaticInputConditioningAndControlModePerChannel()
    {
        using var board = new FakeBoard();
        var controller = Connect(board);

        controller.SetInputSignalStageSystem(EChannel.Channel1, EInputSignalStageSystem.StaticInput);
        controller.SetInputSignalStaticInputCurrent(EChannel.Channel1, 120.5f);
        controller.SetInputSignalStaticInputFocalPower(EChannel.Channel1, 2.5f);
        controller.SetControlModeStageSystem(EChannel.Channel1, EIcc4cControlModeSystems.FocalPowerMode);
        controller.SetInputConditioningOffsetAndScaleOffset(EChannel.Channel3, -1.5f);
        controller.SetInputConditioningOffsetAndScaleScale(EChannel.Channel3, 2f);

        Assert.Equal(81, board.GetInt(16389));
        Assert.Equal(2.5f, board.GetFloat(20737));
        Assert.Equal(1, board.GetInt(16391));
        Assert.Equal(EInputSignalStageSystem.StaticInput, controller.GetInputSignalStageSystem(EChannel.Channel1));
        Assert.Equal(120.5f, controller.GetInputSignalStaticInputCurrent(EChannel.Channel1));
        Assert.Equal(2.5f, controller.GetInputSignalStaticInputFocalPower(EChannel.Channel1));
        Assert.Equal(EIcc4cControlModeSystems.FocalPowerMode, controller.GetControlModeStageSystem(EChannel.Channel1));
        Assert.Equal(-1.5f, controller.GetInputConditioningOffsetAndScaleOffset(EChannel.Channel3));
        Assert.Equal(2f, controller.GetInputConditioningOffsetAndScaleScale(EChannel.Channel3));
    }

    [Fact]
    public void LensDrive_SignalGeneratorTakesParametersTogetherOrOneByOne()
    {
        using var board = new FakeBoard();
        var controller = Connect(board);

        controller.SetInputSignalStageSystem(EChannel.Channel2, EInputSignalStageSystem.SignalGenerator);
        controller.SetSignalGeneratorParameters(EChannel.Channel2,
            new SignalGeneratorParametersDto(1.5f, 10f, 0.5f, 90f, EInputSignalSignalGeneratorShape.Square, true, ELensUnitType.FocalPower));
        controller.SetInputSignalSignalGeneratorFrequency(EChannel.Channel2, 20f);
        controller.SetInputSignalSignalGeneratorShape(EChannel.Channel2, EInputSignalSignalGeneratorShape.Sawtooth);
        controller.SetInputSignalSignalGeneratorRunning(EChannel.Channel2, false);

        var parameters = controller.GetSignalGeneratorParameters(EChannel.Channel2);
        Assert.Equal(98, board.GetInt(16394));
        Assert.Equal(20f, board.GetFloat(25091));
        Assert.Equal((1.5f, 20f, 0.5f, 90f, EInputSignalSignalGeneratorShape.Sawtooth, false, ELensUnitType.FocalPower),
            (parameters.Amplitude, parameters.Frequency, parameters.Offset, parameters.PhaseDelay, parameters.Shape, parameters.WaveformRun, parameters.UnitType));
    }

    [Fact]
    public void LensDrive_VectorPatternUploadsPointsAndRunsChannelsTogether()
    {
        using var board = new FakeBoard();
        var controller = Connect(board);
        var points = Enumerable.Range(0, 12).Select(i => i * 0.25f).ToList();

        controller.SetInputSignalStageSystem(EChannel.Channel1, EInputSignalStageSystem.VectorPattern);
        controller.SetInputSignalVectorPatternUnitType(EChannel.Channel1, GeneralModuleCore.Dtos.EUnitType.Current);
        controller.SetInputSignalVectorPatternSamplingFrequency(EChannel.Channel1, 1000f);
        controller.SetInputSignalVectorPatternValues(EChannel.Channel1, points, 0);
        controller.SetInputSignalVectorPatternRunning(new[] { EChannel.Channel0, EChannel.Channel1 }, new[] { false, true });

        var memory = board.Memory[9728];
        Assert.Equal(points, Enumerable.Range(0, 12).Select(i => BinaryPrimitives.ReadSingleBigEndian(memory.AsSpan(48 + 4 * i))));
        Assert.Equal((12, 24, 1000f), (board.GetInt(26882), board.GetInt(26883), board.GetFloat(26884)));
        Assert.Equal(EInputSignalStageSystem.VectorPattern, controller.GetInputSignalStageSystem(EChannel.Channel1));
        Assert.Equal(new[] { false, true }, controller.GetInputSignalVectorPatternRunning(new[] { EChannel.Channel0, EChannel.Channel1 }));
    }

    [Fact]
    public void Eeprom_OfTheDeviceIsWrittenOnlyWhileUnlocked()
    {
        using var board = new FakeBoard();
        var controller = Connect(board);
        var bytes = new byte[] { 1, 2, 3, 4, 5 };

        var refused = Assert.Throws<ZendalinErrorException>(() => controller.SetDeviceEepromBytes(EChannel.Channel2, 8, bytes));
        Assert.Equal((int)EZendalinErrorCodes.WriteLocked, refused.ErrorCode);
        controller.UnlockDeviceEepromWriting(EChannel.Channel2);
        controller.SetDeviceEepromBytes(EChannel.Channel2, 8, bytes);
        controller.LockDeviceEepromWriting(EChannel.Channel2);
        controller.ReparseDeviceEeprom(EChannel.Channel2);

        Assert.Equal(bytes, controller.GetDeviceEepromBytes(EChannel.Channel2, 8, 5));
        Assert.Equal(new byte[5], controller.GetDeviceEepromBytes(EChannel.Channel0, 8, 5));
        Assert.Equal(0f, board.GetFloat(FakeBoard.OnChannel(8458, 2)));
        Assert.Equal(1, board.Reparses);
        Assert.Throws<ZendalinErrorException>(() => controller.SetDeviceEepromBytes(EChannel.Channel2, 0, bytes));
    }

    [Fact]
    public void Temperatures_OfEachDeviceAndOfTheBoardWithThresholds()
    {
        using var board = new FakeBoard();
        board.SetFloat(FakeBoard.OnChannel(8704, 0), 31.5f);
        board.SetFloat(FakeBoard.OnChannel(8704, 3), 44f);
        board.SetFloat(8706, 38f);
        board.SetFloat(8708, 41f);
        var controller = Connect(board);

        controller.SetDeviceTemperatureThreshold(EChannel.Channel3, 60f);
        controller.SetBoardOutputTemperatureThreshold(70f);
        controller.SetBoardPowerTemperatureThreshold(80f);

        Assert.Equal((44f, 31.5f), (controller.ReadDeviceTemperature(EChannel.Channel3), controller.ReadDeviceTemperature(EChannel.Channel0)));
        Assert.Equal(60f, controller.GetDeviceTemperatureThreshold(EChannel.Channel3));
        Assert.Equal((38f, 70f), (controller.ReadBoardOutputTemperature(), controller.GetBoardOutputTemperatureThreshold()));
        Assert.Equal((41f, 80f), (controller.ReadBoardPowerTemperature(), controller.GetBoardPowerTemperatureThreshold()));
    }

    [Theory]
    [InlineData(0x400 | 0x40000 | unchecked((int)0x80000000), new[] { typeof(DeviceNotDetectedChannel0), typeof(OverCurrentFaultChannel0), typeof(SensorWasOutOfRange) })]
    [InlineData(0x0A, new[] { typeof(DriverOutputWasFaultConditionChannel0), typeof(DriverOutputWasFaultConditionChannel1) })]
    public void Errors_ReportsEachFlaggedFaultAndClearsThem(int flags, Type[] expected)
    {
        using var board = new FakeBoard();
        board.SetInt(8, flags);
        var controller = Connect(board);

        Assert.Equal(expected, controller.GetDeviceErrorsAndWarnings().Select(error => error.GetType()).OrderBy(type => type.Name));
        controller.ResetErrorFlags();
        Assert.Empty(controller.GetDeviceErrorsAndWarnings());
    }

    [Fact]
    public void Errors_ABoardThatDropsTheLinkIsNotRespondingUntilReconnected()
    {
        using var board = new FakeBoard();
        board.SetInt(8, 0);
        var controller = Connect(board);

        board.DropClient();

        Assert.IsType<DeviceNotResponding>(Assert.Single(controller.GetDeviceErrorsAndWarnings()));
        Assert.True(controller.Reconnect());
        Assert.Empty(controller.GetDeviceErrorsAndWarnings());
    }

    [Fact]
    public void VectorPatternUploadedFromAStartIndexLandsOnThosePoints()
    {
        using var board = new FakeBoard();
        var controller = Connect(board);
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
