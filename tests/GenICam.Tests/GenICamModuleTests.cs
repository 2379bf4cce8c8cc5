using System.Linq;
using System.Threading.Tasks;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GenICamDriverModule.Device;
using GenICamDriverModule.Holders;
using GenICamDriverModule.Module;
using GenICamDriverModule.Mvvm.ViewExecutors;
using GenICamDriverModule.Resources;
using GenICamModuleSdk.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;
using Xunit;

// The module copies its development flag into a static of the SDK, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GenICam.Tests;

public class GenICamModuleTests
{
    private static readonly EntityId CameraId = new(3, "GenICam camera 3");

    private static readonly ElectronicProperties Camera = new(new ElectronicType("GenICamCamera"), "SN0042");

    private static readonly CameraIpAddressPortPair Address = new(new IpAddressPortPair("USB camera", 0, "DEV-0042"), "USB3 producer");

    [Fact]
    public void DevelopmentMode_ResolverHandsOutAControllerOverTheDummyCamera_AndHoldsItById()
    {
        var resolver = ModuleHost.Load(new GenICamRegistrar(), true).Resolve<IDeviceControllerResolver>();

        var camera = (IGenICamDeviceController)resolver.Resolve(Camera, CameraId, EConnectionType.Ethernet);

        Assert.IsAssignableFrom<IGenICamInterceptorController>(camera);
        Assert.True(camera.Connect(Address));
        Assert.True(camera.IsConnected());
        Assert.Equal("Camera", camera.GetVendor());
        Assert.Equal(["GenICamCamera", "SN0042"], camera.GetElectronicProperties().Select(property => property.Property));
        Assert.Same(camera, resolver.Get(CameraId));

        resolver.Unregister(CameraId);
        Assert.Null(resolver.Get(CameraId));
    }

    [Fact]
    public void Connect_FindsNoCameraUnderAProducerThatIsNotInstalled()
    {
        var resolver = ModuleHost.Load(new GenICamRegistrar(), false).Resolve<IDeviceControllerResolver>();

        var camera = (IGenICamDeviceController)resolver.Resolve(Camera, CameraId, EConnectionType.Ethernet);

        Assert.False(camera.Connect(Address));
    }

    private static (T, FakeCamera) Widget<T>() where T : IWidgetViewExecutor
    {
        var container = ModuleHost.Load(new GenICamRegistrar(), true);
        var camera = new FakeCamera();
        container.Resolve<IGenICamDeviceControllerHolder>().Register(CameraId, camera.Controller);
        var executor = container.Resolve<T>();
        executor.WidgetId = new WidgetId(new EntityId(1, "widget"), CameraId, null, null);
        executor.PostConstructor();
        return (executor, camera);
    }

    [Fact]
    public void LensControl_ReadsTheActiveLensModeFromTheCamera_AndWritesItBack()
    {
        var (executor, camera) = Widget<ILensControlWidgetViewExecutor>();
        camera.Values["IsOeLensControlPresent"] = true;
        camera.Values["OeLensControlEnabled"] = true;
        camera.Values["SelectedLensMode"] = ELensModeOptions.PowerMode;
        camera.Values["SelectedConfigData"] = EConfigDataOptions.EepromConfigData;
        camera.Values["LensPower"] = 2.5f;
        camera.Values["ResultingCurrent"] = 40f;

        Assert.True(executor.IsOeLensControlPresent());
        executor.GetValuesFromDevice();

        var model = executor.Model;
        Assert.Equal((false, "PowerMode", 2.5f, 40f), (model.IsCurrentLensModeSelected, model.SelectedLensModeOption, model.LensPower, model.ResultingCurrent));
        Assert.Equal(Localization.LensControl_GartaVik_ConfigData_EEPROM, model.SelectedConfigDataOption);
        Assert.DoesNotContain("GetLensCurrent()", camera.Calls);

        Assert.True(executor.IsPowerLensModeSelected());
        model.LensPower = 3f;
        executor.SetToDevice().Wait();
        Assert.Equal((ELensModeOptions.PowerMode, 3f), (camera.Values["LensModeOption"], camera.Values["LensPower"]));
    }

    [Fact]
    public async Task LensControl_AutofocusSelectsItsRegionBeforeSwitchingFocusToAuto()
    {
        var (executor, camera) = Widget<ILensControlWidgetViewExecutor>();

        await executor.ExecuteAutoFocus();

        Assert.Equal(["SetAutoFocusROISelector(AFROI8)", "SetFocusAuto(Auto)"], camera.Calls);
    }

    [Fact]
    public async Task CameraProperties_ShowsTheCameraSettings_AndWritesTheChosenBinningMode()
    {
        var (executor, camera) = Widget<ICameraPropertiesWidgetViewExecutor>();
        camera.Values["BinningAllowed"] = true;
        camera.Values["BinningMode"] = ECameraBinningMode.Average;
        camera.Values["AutoGain"] = (ECameraSettingOption?)ECameraSettingOption.Continuous;
        camera.Values["ExposureTime"] = (double?)1500;

        Assert.True(await executor.IsBinningAllowed());
        executor.GetValuesFromDevice();

        var model = executor.Model;
        Assert.Equal((1500f, Localization.CameraProperties_AutoExposure_Continuous, Localization.CameraProperties_Binning_Average),
            (model.ExposureTime, model.SelectedAutoGainOption, model.SelectedHorizontalBinningOption));

        model.SelectedVerticalBinningOption = Localization.CameraProperties_Binning_Sum;
        await executor.SetToDevice();
        Assert.Contains($"SetBinningMode(Horizontal,{ECameraBinningMode.Average})", camera.Calls);
        Assert.Contains($"SetBinningMode(Vertical,{ECameraBinningMode.Sum})", camera.Calls);
    }
}
