using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CylaTo.Module;
using EvmeVo.Dtos;
using EvmeVo.Services;
using FoVSetup.Holders;
using FoVSetup.Module;
using FoVSetup.Utils;
using FoVSetupSetup.Mvvm.ViewExecutors;
using GenICamModuleSdk.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using MrE2ModuleSdk.Device;
using Unity;
using Unity.Resolution;
using Xunit;
using ZalvaNex.Device;

namespace SetupModules.Tests;

public class FovSetupConnectTests
{
    /// <summary>
    /// The device modules as the host's context resolver shows them: one controller resolver per type holding the
    /// connected devices, and the FoV module's own container for its setup resolver.
    /// </summary>
    private class Contexts(UnityContainer fovModule, Dictionary<string, ISpecificDeviceController> connected)
        : IPlatformContextResolver, IDeviceControllerResolver
    {
        public T Resolve<T>(ElectronicType electronicType) =>
            electronicType.Type == "FoVSetup" ? fovModule.Resolve<T>() : (T)(object)this;

        public ISpecificDeviceController Get(EntityId electronicId) => connected[electronicId.Name];

        public T Resolve<T>(ElectronicType electronicType, string id) => throw new NotSupportedException();
        public IList<T> ResolveAll<T>(ElectronicType deviceId) => throw new NotSupportedException();
        public T Resolve<T>(params ResolverOverride[] parameters) => throw new NotSupportedException();
        public T Resolve<T>() => throw new NotSupportedException();
        public T Resolve<T>(string id) => throw new NotSupportedException();
        public IList<T> ResolveAll<T>() => throw new NotSupportedException();
        public ISpecificDeviceController Resolve(ElectronicProperties properties, EntityId id, EConnectionType type) => throw new NotSupportedException();
        public void UnregisterAll() => throw new NotSupportedException();
        public void Unregister(EntityId electronicId) => throw new NotSupportedException();
    }

    private static ElectronicItemState Item(string type, string serial) =>
        new(serial, new ElectronicProperties(new ElectronicType(type), serial), null, false);

    [Fact]
    public async Task AFoundFovSetupOfTwoCamerasALensDriverAndABoardConnects_TheFirstCameraOnTheMirror()
    {
        var fovModule = ModuleHost.Load(new FovSetupRegistrar());
        var lens = new DeviceDetailDto(new ComPort(3), Item("Gardasoft-Driver", "GARD1234"));
        var board = new DeviceDetailDto(new ComPort(4), Item("MR-E-2", "MRE20001"));
        var cameras = new[] { "CAM-A", "CAM-B" }.Select(serial => new EthernetCameraDeviceDetailDto(
            new IpAddressPortPair("USB camera", 0, serial), Item("GenICamCamera", serial), "producer", ["producer"])).ToList();
        var connected = new Dictionary<string, ISpecificDeviceController>
        {
            ["GARD1234"] = DeviceFake.Of<ITalvedexDriverDeviceController>().Device,
            ["MRE20001"] = new MrE2ForMr15Dash30DeviceController(board.ElectronicItem.Properties),
            ["CAM-A"] = DeviceFake.Of<IGenICamDeviceController>().Device,
            ["CAM-B"] = DeviceFake.Of<IGenICamDeviceController>().Device
        };

        var setups = await new FoVSetupSearcher().GetSetups([lens, board], [.. cameras], 0);

        // Each ordered pair of the two cameras makes a setup: either camera can be the one on the mirror.
        Assert.Equal(2, setups.Count);
        var setup = setups[0];
        Assert.Equal(["CAM-A", "CAM-B"], setup.EthernetDevices.Select(device => device.ElectronicItem.Properties.SerialNumber));
        var manager = new ElectronicsManager { ContextResolver1 = new Contexts(fovModule, connected) };
        manager.Connect(setup, []);

        var controller = fovModule.Resolve<IFovSetupControllerHolder>().GetController(setup.ElectronicItem.Id);
        Assert.Same(connected["CAM-A"], controller.MirrorCamera);
        Assert.Same(connected["CAM-B"], controller.WideCamera);
        Assert.Same(connected["MRE20001"], controller.MrE2Controller);
        Assert.NotNull(controller.LensDriver);
    }

    [Fact]
    public void WithTheDefaultMirrorOffsets_APixelTakenToTheMirrorAndBackLandsWhereItStarted()
    {
        var config = ModuleHost.Load(new FovSetupRegistrar()).Resolve<IMirrorCalibrationConfigHolder>();
        // The calibration the widget falls back to when the mirror has none stored: its mirror offsets are not zero.
        config.SetDefaultFoVSetupConfig();

        var (targetX, targetY) = MirrorHelperFunctions.GetCoordinates(900, 800, config);
        var (mirrorX, mirrorY) = MirrorHelperFunctions.GetMirrorCoordinates(targetX, targetY);
        var (pixelX, pixelY) = MirrorHelperFunctions.MirrorToPixel(mirrorX, mirrorY, config);

        Assert.Equal(900, pixelX, 1.0);
        Assert.Equal(800, pixelY, 1.0);
    }
}
