using System.Buffers.Binary;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralXprActuatorsModule.Mvvm.ViewExecutors;
using ICC4cPwmSdk.Tests;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Xunit;
using XprDriverModuleSdk.Device;
using XprDriverModuleSdk.Utils;

namespace DeviceModules.Tests;

public class XprEepromAndVectorTests
{
    private class NoModel : AbstractWidgetModel;

    private class ActuatorReader : XprEepromValuesReadViewExecutor<NoModel>
    {
        public override void PostConstructor() { }

        public (float Sam, float QFactor) Read(Func<int, int, byte[]> getBytes, ETwoChannel channel) =>
            (ReadXprSam(getBytes, channel), ReadQFactor(getBytes, channel));
    }

    [Fact]
    public void ActuatorEepromThatGivesNothing_ReadsAsNoSensitivityAndNoQFactor()
    {
        var (sam, qFactor) = new ActuatorReader().Read((_, _) => null, ETwoChannel.Two);

        Assert.True(float.IsNaN(sam));
        Assert.True(float.IsNaN(qFactor));
    }

    [Fact]
    public void ArbitraryVectorUploadedFromAStartIndex_LandsAtThatPointOfTheChannelBlock()
    {
        using var board = new FakeBoard();
        XprDriverSdkConstants.IsDevelopment = false;
        var controller = new XprDriverDeviceController(new ElectronicProperties(new ElectronicType("XPR-Driver"), "ICC4C001"));
        Assert.True(controller.Connect(new Port(board.PortName)));
        var values = Enumerable.Range(1, 12).Select(i => i * 0.5f).ToList();

        controller.WriteArbitraryVectorValues(EChannel.Channel1, values, 5);

        // Channel 1's block follows channel 0's 12 points; its playback runs from point 12 + 5 to 24 + 5.
        Assert.Equal((17, 29), (board.GetInt(26882), board.GetInt(26883)));
        var stored = Enumerable.Range(17, 12).Select(point => BinaryPrimitives.ReadSingleBigEndian(board.Memory[9728].AsSpan(4 * point)));
        Assert.Equal(values, stored);
        ((IDeviceController)controller).Disconnect(false);
    }
}
