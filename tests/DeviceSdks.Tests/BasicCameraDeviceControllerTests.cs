using BasicCameraModuleSdk.Device;
using LorsaLix.Dtos;
using OpenCvSharp;
using Xunit;

namespace DeviceSdks.Tests;

/// <summary>
/// No camera is attached here, so the capture opened by index delivers empty frames; the tests
/// follow the controller's paths down to the OpenCV capture.
/// </summary>
public class BasicCameraDeviceControllerTests
{
    [Fact]
    public void Controller_ConnectsByIndexGrabsFramesAndReportsLimits()
    {
        var controller = new BasicCameraDeviceController(new ElectronicProperties(new ElectronicType("BasicCamera"), "0"));

        Assert.True(controller.Connect(new Port("Camera 0", 0)));
        Assert.True(controller.IsConnected());
        Assert.Equal(["BasicCamera", "0"], controller.GetElectronicProperties().Select(property => property.Property));
        Assert.Equal((19, 10, 1920, 1080), (controller.GetWidthMin(), controller.GetHeightMin(), controller.GetWidthMax(), controller.GetHeightMax()));
        using (var single = controller.GetImage())
        {
            Assert.NotNull(single);
        }

        var grabbed = new SemaphoreSlim(0);
        controller.AddOnImageGrabbed(frame => grabbed.Release());
        controller.SetResolution(640, 480);
        Assert.True(grabbed.Wait(5000));
        controller.Stop();

        controller.Disconnect(true);
        Assert.False(controller.IsConnected());
    }
}
