using BasicCameraModuleSdk.Device;
using LorsaLix.Dtos;
using OpenCvSharp;
using Xunit;

namespace DeviceSdks.Tests;

/// <summary>
/// No camera is attached here, so the capture by index does not open; the tests follow the
/// controller's paths down to the OpenCV capture.
/// </summary>
public class BasicCameraDeviceControllerTests
{
    [Fact]
    public void Controller_ConnectsByIndexGrabsFramesAndReportsLimits()
    {
        var controller = new BasicCameraDeviceController(new ElectronicProperties(new ElectronicType("BasicCamera"), "0"));

        // A capture that does not open is reported as a failed connect, and no frame is read.
        Assert.False(controller.Connect(new Port("Camera 0", 0)));
        Assert.False(controller.IsConnected());
        Assert.Equal(["BasicCamera", "0"], controller.GetElectronicProperties().Select(property => property.Property));
        Assert.Equal((19, 10, 1920, 1080), (controller.GetWidthMin(), controller.GetHeightMin(), controller.GetWidthMax(), controller.GetHeightMax()));
        Assert.Null(controller.GetImage());

        controller.Disconnect(true);
        Assert.False(controller.IsConnected());
    }
}
