using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BasicCameraModuleSdk.Device;
using FaceDetectionSetup.Holders;
using FaceDetectionSetup.Module;
using FaceDetectionSetup.Mvvm.ViewExecutors;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Holders;
using LorsaLix.Device;
using LorsaLix.Dtos;
using MrEModuleSdk.Devices.Mre2;
using OpenCvSharp;
using Unity;
using Xunit;
using ZalvaNex.Device;

namespace SetupModules.Tests;

public class FaceDetectionSetupTests
{
    private static readonly EntityId SetupId = new(7, "FaceDetectionSetup1");

    private static (UnityContainer Container, DeviceFake Board) LoadSetup(ISpecificDeviceController wideCamera,
        ISpecificDeviceController mirrorCamera, List<EntityId> requiredIds = null)
    {
        var container = ModuleHost.Load(new FaceDetectionSetupRegistrar());
        var (board, boardFake) = DeviceFake.Of<IMrEDeviceController>();
        boardFake.Answer = name => name == "GetProductSerialNumber" ? "MRE-1" : null;
        var (lens, _) = DeviceFake.Of<ITalvedexDriverDeviceController>();
        container.Resolve<ISetupControllerResolver>().Resolve(SetupId,
            new ElectronicProperties(new ElectronicType("FaceDetectionSetup"), "1"), requiredIds ?? new List<EntityId>(),
            lens, board, wideCamera, mirrorCamera);
        container.Resolve<IFaceDetectionSettingsHolder>().SetFaceDetectionConfig(null);
        return (container, boardFake);
    }

    private static IFaceDetectionSettingsViewExecutor OpenSettings(UnityContainer container, SharedEvent sharedEvent)
    {
        var executor = container.Resolve<IFaceDetectionSettingsViewExecutor>();
        executor.WidgetId = new WidgetId(new EntityId(1, "widget"), SetupId, null, null);
        executor.RegisterWidgetSharedEvent(sharedEvent);
        executor.PostConstructor();
        return executor;
    }

    [Fact]
    public void ResolvingASetupWrapsTheCamerasTheLensDriverAndTheMirrorBoard()
    {
        var (wide, wideFake) = DeviceFake.Of<IBasicCameraDeviceController>();
        var (mirror, _) = DeviceFake.Of<IBasicCameraDeviceController>();
        var required = new List<EntityId> { new(1, "camera") };

        var (container, _) = LoadSetup(wide, mirror, required);

        var controller = container.Resolve<IFaceDetectionSetupControllerHolder>().GetController(SetupId);
        Assert.False(controller.IsGenICam());
        Assert.IsAssignableFrom<IMrEDeviceController>(controller.MrEController);
        controller.WideCamera.Start();
        Assert.Single(wideFake.CallsTo("Start"));
        Assert.Same(required, container.Resolve<IRequiredElectronicsHolder>().GetRequiredElectronics());
    }

    [Fact]
    public void ACameraMatrixFileReplacesTheCalibrationOnlyWhenItHoldsNineAndFiveValues()
    {
        var holder = LoadSetup(DeviceFake.Of<IBasicCameraDeviceController>().Device,
            DeviceFake.Of<IBasicCameraDeviceController>().Device).Container.Resolve<IFaceDetectionSettingsHolder>();
        var folder = Directory.CreateTempSubdirectory().FullName;
        var good = Path.Combine(folder, "good.csv");
        var bad = Path.Combine(folder, "bad.csv");
        File.WriteAllLines(good, ["1000, 0, 960, 0, 1000, 540, 0, 0, 1", "0.1, 0.01, 0, 0, 0.001"]);
        File.WriteAllLines(bad, ["2000, 0, 960, 0, 1000, 540, 0, 0", "0.1, 0.01, 0, 0, 0.001"]);

        Assert.True(holder.TryToLoadMatrix(good));
        Assert.False(holder.TryToLoadMatrix(bad));

        Assert.Equal(1000, holder.GetMtx().At<double>(0, 0));
        Assert.Equal(540, holder.GetMtx().At<double>(1, 2));
        Assert.Equal(0.001, holder.GetDist().At<double>(0, 4));
    }

    [Fact]
    public void SavingTheSettingsStoresThemPerMirrorAndTellsTheWidget()
    {
        var (wide, _) = DeviceFake.Of<IBasicCameraDeviceController>();
        var (mirror, _) = DeviceFake.Of<IBasicCameraDeviceController>();
        var (container, _) = LoadSetup(wide, mirror);
        var sharedEvent = new SharedEvent();
        var codes = new List<long>();
        sharedEvent.WidgetSharedEvent += (_, code) => codes.Add(code);
        var settings = OpenSettings(container, sharedEvent);
        settings.LoadConfig();
        var configHome = Directory.CreateTempSubdirectory().FullName;
        var previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
        try
        {
            settings.SetSettingValues(180, 0.06, 1400, -0.4, -300, ELensDiameter.SeventyFiveMm, 0.2, -0.1, 1);
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previous);
        }

        Assert.Equal(new long[] { 3 }, codes);
        var model = ((FaceDetectionSettingsViewExecutor)settings).Model;
        Assert.Equal(0.2, model.CalibrationOffsetX, 5);
        Assert.Equal(ELensDiameter.SeventyFiveMm, model.NominalFaceDistanceCalibration.LensType);
        var saved = configHome + @"\Velrolio\Velrolio Cockpit\FaceDetection\face_detection_config(MRE-1).json";
        var holder = container.Resolve<IFaceDetectionSettingsHolder>();
        holder.SetFaceDetectionConfig(null);
        Assert.True(holder.TryToLoadFaceDetectionConfig(saved));
        Assert.Equal(-0.1, holder.GetFaceDetectionConfig().MirrorCalibration.CameraMirrorOffsetY, 5);
    }
}
