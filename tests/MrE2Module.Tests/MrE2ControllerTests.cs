using System.Buffers.Binary;
using System.Text;
using GeneralModuleCore.Device.Zendalin;
using ICC4cPwmSdk.Tests;
using LorsaLix.Device;
using LorsaLix.Dtos;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Device.Errors;
using MrE2ModuleSdk.Dto;
using MrE2ModuleSdk.Utils;
using MrEModuleSdk.Devices.Mre2;
using MrE = MrEModuleSdk.Dto;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MrE2Module.Tests;

/// <summary>
/// The SDK controller over its real transporter, talking to a board on a loopback port.
/// </summary>
public class MrE2ControllerTests : IDisposable
{
    private readonly FakeBoard _board = new();
    private readonly MrE2ForMr15Dash30DeviceController _controller;

    public MrE2ControllerTests()
    {
        MrE2ModuleSdkConstants.IsDevelopment = false;
        _board.Memory[0x1000] = new byte[1024];
        _board.Memory[MrE2ModuleSdkConstants.VectorPatternMemory] = new byte[2 * 4 * MrE2ModuleSdkConstants.VectorPointsPerAxis];
        _controller = new MrE2ForMr15Dash30DeviceController(new ElectronicProperties(new ElectronicType("MR-E-2"), "ICC4C001"));
        Assert.True(_controller.Connect(new PortName(_board.PortName)));
    }

    public void Dispose() => _board.Dispose();

    [Fact]
    public void SelectsInputSourceControlModeAndGeneratorPerAxis()
    {
        _controller.ChangeActiveInputStageSystem(EAxis.Y, EmrE2InputStageSystems.SignalGenerator);
        _controller.ChangeActiveControlModeStageSystem(EMrE2ControlModeSystems.AngleClosedLoop, EAxis.Y);
        _controller.WriteInputSignalSignalGenerator(new SignalGeneratorValuesDto(0.05f, 18, 0.1f, 90, (int)EWaveformShape.Square, true), EAxis.Y);

        Assert.Equal(97, _board.GetInt(16389));
        Assert.Equal(2, _board.GetInt(16391));
        Assert.Equal(0.05f, _board.GetFloat(24580 + 256));
        Assert.Equal(EmrE2InputStageSystems.SignalGenerator, _controller.ReadActiveInputStageSystem(EAxis.Y));
        var values = _controller.ReadInputSignalSignalGenerator(EAxis.Y);
        Assert.Equal((18f, 90f, (int)EWaveformShape.Square, true), (values.Frequency, values.PhaseDelay, values.Shape, values.IsRunning));
        Assert.Equal(EWaveformShape.Square, _controller.ReadInputSignalSignalGeneratorShape(EAxis.Y));
    }

    [Fact]
    public void SteeredAsTheSetupModulesMrEBoardItFollowsTheAngleWrittenToItsStaticInput()
    {
        IMrEDeviceController board = _controller;

        board.ChangeActiveControlModeStageSystem(EMrEControlModeSystems.AngleControlMode, MrE.EAxis.Y);
        board.ChangeActiveInputStageSystem(MrE.EAxis.Y, EmrEInputStageSystems.Disabled);
        board.WriteInputSignalAngle(MrE.EAxis.Y, 1.5f);
        board.WriteControlModeAnglePidDGain(MrE.EAxis.X, 0.04f);

        Assert.Equal((2, 81), (_board.GetInt(16391), _board.GetInt(16389)));
        Assert.Equal(1.5f, _board.GetFloat(20738));
        Assert.Equal(0.04f, _controller.ReadControlModeAnglePidDGain(EAxis.X));
    }

    [Fact]
    public void AssignsTheMirrorHeadReadFromItsEeprom()
    {
        Encoding.ASCII.GetBytes("MR103001").CopyTo(_board.Memory[0x1000], MrE2ModuleSdkConstants.ProductSerialNumberEepromIndex);
        _board.SetInt(8450, MrE2ModuleSdkConstants.Mr10Dash30PartConfiguration);

        _controller.AssignProducts();

        var product = Assert.Single(_controller.ProductTypesList);
        Assert.Equal(("MR-10-30", "MR103001"), (product.Type.Type, product.SerialNumber));
    }

    [Fact]
    public void ReportsAndClearsTheBoardErrorFlags()
    {
        _board.SetInt(8, 0x100 | 0x2);

        var errors = _controller.GetDeviceErrorsAndWarnings();
        _controller.ResetErrorFlags();

        Assert.Equal(new[] { typeof(DeviceWasDisconnected), typeof(MirrorIsOverheated) }, errors.Select(error => error.GetType()).OrderBy(type => type.Name));
        Assert.Equal(0, _board.GetInt(8));
    }

    [Fact]
    public void StoresAnArbitraryVectorInTheAxisHalfOfThePatternMemory()
    {
        _controller.WriteArbitraryVectorValues(EAxis.Y, Enumerable.Range(0, 12).Select(i => i / 10f).ToList());

        var first = MrE2ModuleSdkConstants.VectorPointsPerAxis;
        Assert.Equal((0, first, first + 12), (_board.GetInt(26625 + 256), _board.GetInt(26626 + 256), _board.GetInt(26627 + 256)));
        Assert.Equal(1.1f, BinaryPrimitives.ReadSingleBigEndian(_board.Memory[MrE2ModuleSdkConstants.VectorPatternMemory].AsSpan(4 * (first + 11))));
        Assert.Equal(Enumerable.Range(0, 12).Select(i => i / 10f), _controller.ReadArbitraryVectorValues(EAxis.Y));
    }

    [Fact]
    public void WritesTheMirrorEepromOnlyWhileUnlocked()
    {
        Assert.Throws<ZendalinErrorException>(() => _controller.SetMirrorEepromBytes(8, new byte[] { 1, 2 }));

        _controller.UnlockMirrorEepromWriting();
        _controller.SetMirrorEepromBytes(8, new byte[] { 1, 2 });
        _controller.LockMirrorEepromWriting();

        Assert.Equal(new byte[] { 1, 2 }, _controller.GetMirrorEepromBytes(8, 2));
        Assert.Throws<ZendalinErrorException>(() => _controller.SetMirrorEepromBytes(8, new byte[] { 3 }));
    }

    private sealed record PortName(string Name) : IDevicePort
    {
        public int Id => 0;
        public string Vid => null;
        public string Pid => null;
    }
}
