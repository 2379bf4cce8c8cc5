using System.Linq;
using System.Threading;
using GeneralModuleUi.Dto;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;
using Xunit;
using XprDriverModule.Device;
using XprDriverModule.Module;
using XprDriverModule.Mvvm.Models;
using XprDriverModule.Mvvm.ViewExecutors;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceModules.Tests;

public class XprDriverModuleTests
{
    private static readonly EntityId ElectronicId = new(7, "XPR-Driver 7");

    private static (UnityContainer, IDeviceControllerResolver, ISpecificDeviceController) ConnectBoard()
    {
        var container = ModuleHost.Load(new XprDriverRegistrar());
        var resolver = container.Resolve<IDeviceControllerResolver>();
        var controller = resolver.Resolve(new ElectronicProperties(new ElectronicType("XPR-Driver"), "SNXD1234"), ElectronicId, EConnectionType.ComPort);
        Assert.True(controller.Connect(new Port("COM3")));
        return (container, resolver, controller);
    }

    [Fact]
    public void Resolver_CreatesAnInterceptedControllerOverTheDevelopmentBoard_AndHoldsItById()
    {
        var (_, resolver, controller) = ConnectBoard();

        Assert.IsAssignableFrom<IXprDriverInterceptorController>(controller);
        Assert.IsNotType<XprDriverInterceptorController>(controller);
        controller.AssignProducts();
        Assert.Equal("XPR-20 (XPR-Driver)", Assert.Single(controller.ProductTypesList).Type.Type);
        Assert.Equal(["XPR-Driver", "SNXD1234", "1.0.1 (12-01-R)"], controller.GetElectronicProperties().Select(property => property.Property));
        Assert.Same(controller, resolver.Get(ElectronicId));

        resolver.Unregister(ElectronicId);
        Assert.Null(resolver.Get(ElectronicId));
    }

    [Fact]
    public void Registrar_RegistersTheEepromVersionPropertyUnderItsLocalizedKey()
    {
        var container = ModuleHost.Load(new XprDriverRegistrar());

        var key = Assert.Single(container.ResolveAll<IPropertyWithKey>(), property => property.Id == 12).Key;

        Assert.Equal("EEPROM version number", key);
    }

    [Fact]
    public void TemperatureWidget_PollsTheBoardTemperature()
    {
        var (container, _, _) = ConnectBoard();
        var executor = container.Resolve<ITemperatureSensorViewExecutor>();
        executor.WidgetId = new WidgetId(new EntityId(1, "widget"), ElectronicId, null, null);
        executor.PostConstructor();
        var polled = new SemaphoreSlim(0);
        executor.OnModelChange += model => polled.Release();

        executor.StartUpdatingModel();

        Assert.True(polled.Wait(5000));
        executor.StopUpdatingModel();
        Assert.Equal(25, executor.Model.Temperature);
    }
}
