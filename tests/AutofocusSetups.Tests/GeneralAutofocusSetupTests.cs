using System.Text;
using BasicCameraModuleSdk.Device;
using ElE4ModuleSdk.Device;
using ElE4ModuleSdk.Dtos;
using GeneralAutofocusSetup.Device;
using ICC4cPwmSdk.Device;
using ICC4cPwmSdk.Tests;
using LorsaLix.Device;
using LorsaLix.Dtos;
using OpenCvSharp;
using Xunit;
using ZalvaNex.Device;

namespace AutofocusSetups.Tests;

/// <summary>
/// The lens driver and the camera the autofocus library puts over the device SDKs.
/// </summary>
public class GeneralAutofocusSetupTests
{
    [Fact]
    public void LensDriverOnAnIcc4c_DrivesTheChannelOfItsLensAndReadsItsLimits()
    {
        using var board = new FakeBoard();
        board.SetInt(9492 + 2, (int)EConnectedDeviceType.EL1030);
        Enumerable.Range(0, 4).Where(i => i != 2).ToList().ForEach(i => board.SetInt(9492 + i, 0));
        Encoding.UTF8.GetBytes("EL103001").CopyTo(board.Memory[FakeBoard.OnChannel(0x1000, 2)], 0);
        board.SetFloat(20484 + 512, -1.5f);
        board.SetFloat(20485 + 512, 3.5f);
        board.SetInt(FakeBoard.OnChannel(8452, 2), 250);
        board.SetInt(FakeBoard.OnChannel(8453, 2), 200);
        var controller = new Icc4CPwmDeviceController(new ElectronicProperties(new ElectronicType("ICC-4C"), "ICC4C001"), false);
        Assert.True(controller.Connect(new Port(board.PortName)));
        controller.AssignProducts();
        IGeneralSetupLensDriver lensDriver = new GeneralSetupLensDriver(null, null, controller);

        lensDriver.InitializeDriver();
        lensDriver.SetDiopter(1.25f);
        lensDriver.SetCurrent(80f);

        Assert.Equal(82, board.GetInt(16394));
        Assert.Equal((1.25f, 80f), (board.GetFloat(20993), board.GetFloat(20992)));
        Assert.Equal((-1.5f, 3.5f), lensDriver.ReadMinimumMaximumFocalPower());
        Assert.Equal((-200f, 250f), lensDriver.ReadMinimumMaximumCurrent());
        Assert.True(lensDriver.IsCurrentAvailable() && lensDriver.IsIcc4cController());
        Assert.False(controller.IsEcc());
    }

    private record Port(string Name) : IDevicePort
    {
        public int Id => 0;
        public string Vid => null;
        public string Pid => null;
    }

    [Fact]
    public void LensDriver_SetsEveryAttachedDriverAndReadsTheFirstInOrder()
    {
        var talvedex = DeviceFake.Of<ITalvedexDriverDeviceController>(out var talvedexFake);
        talvedexFake.Answers["ReadMinimumFocalPower"] = _ => -2f;
        talvedexFake.Answers["ReadMaximumFocalPower"] = _ => 3f;
        var elE4 = DeviceFake.Of<IElE4DeviceController>(out var elE4Fake);
        elE4Fake.Answers["GetMinimumMaximumFocalPower"] = _ => new FocalPowerLimits(-5, 5);

        var both = new GeneralSetupLensDriver(talvedex, elE4, null);
        both.InitializeDriver();
        both.SetDiopter(1.5f);
        both.SetDiopterWithResponse(2f);

        Assert.Equal(new object[] { EElE4Mode.FocalPower }, Assert.Single(elE4Fake.CallsTo("SetMode")));
        Assert.Equal(new object[] { 1.5f }, Assert.Single(talvedexFake.CallsTo("WriteFocalPowerNoResponseContinuousMode")));
        Assert.Equal(new object[] { 2f }, Assert.Single(talvedexFake.CallsTo("WriteFocalPowerContinuousMode")));
        Assert.Equal(new[] { 1.5f, 2f }, elE4Fake.CallsTo("SetDiopter").Select(args => (float)args[0]));
        Assert.Equal((-2f, 3f), both.ReadMinimumMaximumFocalPower());
        Assert.Equal((-5f, 5f), new GeneralSetupLensDriver(null, elE4, null).ReadMinimumMaximumFocalPower());
        Assert.Equal((0f, 1f), both.ReadMinimumMaximumCurrent());
        Assert.False(both.IsCurrentAvailable());
        Assert.Throws<NullReferenceException>(() => new GeneralSetupLensDriver(null, null, null).ReadMinimumMaximumFocalPower());
    }

    [Fact]
    public void Camera_GrabsFromTheBasicCameraFirstAndTakesSizesFromGenICam()
    {
        var bench = new Bench();
        var basic = DeviceFake.Of<IBasicCameraDeviceController>(out var basicFake);
        using var frame = new Mat(4, 4, MatType.CV_8UC1);
        basicFake.Answers["GetImage"] = _ => frame;
        basicFake.Answers["GetWidthMax"] = _ => 640;

        var both = new GeneralSetupCamera(basic, bench.Camera);
        both.Start();

        Assert.Same(frame, both.GetImage());
        Assert.Equal(96, both.GetWidthMax());
        Assert.Equal(640, new GeneralSetupCamera(basic, null).GetWidthMax());
        Assert.Single(basicFake.CallsTo("Start"));
        Assert.Single(bench.CameraFake.CallsTo("ContinuousShot"));
        Assert.True(both.IsGenIcam());
        Assert.Null(new GeneralSetupCamera(basic, null).GetGenICamDeviceController());
    }
}
