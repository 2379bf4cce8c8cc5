using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using FoVSetup.Holders;
using FoVSetup.Module;
using FoVSetup.Utils;
using FoVSetupSetup.Mvvm.ViewExecutors;
using GenICamModuleSdk.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using MrE2ModuleSdk.Device;
using Unity;
using Xunit;
using ZalvaNex.Device;

namespace SetupModules.Tests;

public class FoVSetupTests
{
    private static readonly EntityId SetupId = new(8, "FoVSetup1");

    private static (UnityContainer Container, IGenICamDeviceController MirrorCamera, IGenICamDeviceController WideCamera) LoadSetup()
    {
        var container = ModuleHost.Load(new FovSetupRegistrar());
        var (mirrorCamera, _) = DeviceFake.Of<IGenICamDeviceController>();
        var (wideCamera, _) = DeviceFake.Of<IGenICamDeviceController>();
        // A real MR-E-2 board controller (MrE2ModuleSdk): the setup finds it as its MR-E-2 mirror.
        var board = new MrE2ForMr15Dash30DeviceController(new ElectronicProperties(new ElectronicType("MR-E-2"), "1"));
        var (lens, _) = DeviceFake.Of<ITalvedexDriverDeviceController>();
        container.Resolve<ISetupControllerResolver>().Resolve(SetupId,
            new ElectronicProperties(new ElectronicType("FoVSetup"), "1"), new List<EntityId>(),
            lens, mirrorCamera, wideCamera, board);
        return (container, mirrorCamera, wideCamera);
    }

    [Fact]
    public void ResolvingASetupUnderTheTypeTheHostSearchesForKeepsTheCameraOrder()
    {
        Assert.Equal("FoVSetup", new FovSetupRegistrar().Id);
        Assert.Equal("FoVSetup", typeof(FovSetupRegistrar).GetCustomAttributes<ExportMetadataAttribute>()
            .Single(attribute => attribute.Name == "Id").Value);

        var (container, mirrorCamera, wideCamera) = LoadSetup();

        var controller = container.Resolve<IFovSetupControllerHolder>().GetController(SetupId);
        Assert.Same(mirrorCamera, controller.MirrorCamera);
        Assert.Same(wideCamera, controller.WideCamera);
        Assert.IsType<MrE2ForMr15Dash30DeviceController>(controller.MrE2Controller);
        Assert.Null(controller.MrE3Controller);
    }

    [Fact]
    public void AWidePixelTurnedIntoMirrorAnglesPointsBackAtThatPixel()
    {
        var config = LoadSetup().Container.Resolve<IMirrorCalibrationConfigHolder>();
        var configFile = Path.Combine(Directory.CreateTempSubdirectory().FullName, "fov_config.json");
        File.WriteAllText(configFile, """
            {"CameraCalibration": {"Mtx": [1193.12107, 0, 709.346687, 0, 1200.4348, 1044.16969, 0, 0, 1],
                                   "Dist": [-0.12396824, 0.17935299, 0.00127596, 0.00091092, -0.12527059]},
             "MirrorCalibration": {"CameraMirrorOffsetX": 0, "CameraMirrorOffsetY": 0}}
            """);
        Assert.True(config.TryToLoadFoVSetupConfig(configFile));

        // The click-to-move path of the widget, then the path that places the field's rectangle.
        var (targetX, targetY) = MirrorHelperFunctions.GetCoordinates(900, 800, config);
        var (mirrorX, mirrorY) = MirrorHelperFunctions.GetMirrorCoordinates(targetX, targetY);
        var (pixelX, pixelY) = MirrorHelperFunctions.MirrorToPixel(mirrorX, mirrorY, config);

        Assert.InRange(mirrorX, -1f, 1f);
        Assert.InRange(mirrorY, -1f, 1f);
        Assert.Equal(900, pixelX, 1.0);
        Assert.Equal(800, pixelY, 1.0);
    }
}
