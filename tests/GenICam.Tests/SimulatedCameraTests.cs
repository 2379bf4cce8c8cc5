using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using EvmeVo.Dtos;
using EvmeVo.Services;
using GenICamDriverModule.Module;
using GenICamModuleSdk.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using OpenCvSharp;
using Unity;
using Xunit;

namespace GenICam.Tests;

public class SimulatedCameraTests
{
    [Fact]
    public async Task TheCameraTheSearchFinds_ConnectsThroughTheModule_AndItsFramesReachTheGrabHandler()
    {
        var found = (EthernetCameraDeviceDetailDto)Assert.Single(await new GenICamEthernetDeviceSearcher().SearchDevices());
        var resolver = ModuleHost.Load(new GenICamRegistrar(), false).Resolve<IDeviceControllerResolver>();
        var camera = (IGenICamDeviceController)resolver.Resolve(found.ElectronicItem.Properties, found.ElectronicItem.Id,
            EConnectionType.Ethernet);
        Assert.True(camera.Connect(new CameraIpAddressPortPair(found.IpPair, found.GenTlProducer)));
        var frames = new BlockingCollection<(int Width, int Height, int Channels, bool Unchanged)>();
        camera.AddOnImageGrabEvent(frame =>
        {
            // The camera sends more frames while the handler works; the frame handed on stays as it came.
            var first = frame.At<Vec3b>(0, 0);
            Thread.Sleep(300);
            frames.Add((frame.Width, frame.Height, frame.Channels(), frame.At<Vec3b>(0, 0).Equals(first)));
        });

        camera.SetPixelSizeAndOffset(640, 480, 16, 16);
        camera.ContinuousShot();

        Assert.True(frames.TryTake(out var grabbed, 5000));
        Assert.Equal((640, 480, 3, true), grabbed);
        // With a software trigger, a frame the camera gives back stays as it came while the next frames are taken.
        camera.UnregisterNewBufferEvent();
        var image = camera.GetMatImage();
        var pixel = image.At<Vec3b>(0, 0);
        for (int i = 0; i < 4; i++) camera.GetMatImage();
        Assert.Equal(pixel, image.At<Vec3b>(0, 0));
        camera.Stop();
        camera.Disconnect(true);
        Assert.False(camera.IsConnected());
    }
}
