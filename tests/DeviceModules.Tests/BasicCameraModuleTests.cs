using System.Linq;
using BasicCameraModule.Device;
using BasicCameraModule.Module;
using BasicCameraModuleSdk.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;
using Xunit;

namespace DeviceModules.Tests;

public class BasicCameraModuleTests
{
    [Fact]
    public void Resolver_CreatesAnInterceptedCameraControllerPerDevice_AndForgetsThemOnUnregisterAll()
    {
        var resolver = ModuleHost.Load(new BasicCameraRegistrar()).Resolve<IDeviceControllerResolver>();
        var first = new EntityId(1, "Camera 0");
        var second = new EntityId(2, "Camera 1");

        var camera = (IBasicCameraDeviceController)resolver.Resolve(new ElectronicProperties(new ElectronicType("BasicCamera"), "0"), first, EConnectionType.ComPort);
        var other = resolver.Resolve(new ElectronicProperties(new ElectronicType("BasicCamera"), "1"), second, EConnectionType.ComPort);

        Assert.IsAssignableFrom<IBasicCameraInterceptorController>(camera);
        Assert.NotSame(camera, other);
        Assert.Equal(["BasicCamera", "0"], camera.GetElectronicProperties().Select(property => property.Property));
        Assert.Equal((19, 10, 1920, 1080), (camera.GetWidthMin(), camera.GetHeightMin(), camera.GetWidthMax(), camera.GetHeightMax()));
        Assert.Same(other, resolver.Get(second));

        resolver.UnregisterAll();
        Assert.Null(resolver.Get(first));
    }
}
