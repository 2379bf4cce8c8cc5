using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Castle.DynamicProxy;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GenICamDriverModule.Device;
using GenICamDriverModule.Holders;
using GenICamDriverModule.Module;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Mvvm.ViewExecutors;
using GenICamDriverModule.Mvvm.ViewModels;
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

    private static (T, FakeCamera) Widget<T>(Func<FakeCamera, IGenICamDeviceController> controller = null) where T : IWidgetViewExecutor
    {
        var container = ModuleHost.Load(new GenICamRegistrar(), true);
        var camera = new FakeCamera();
        container.Resolve<IGenICamDeviceControllerHolder>().Register(CameraId, controller?.Invoke(camera) ?? camera.Controller);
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

    [Fact]
    public void Interceptor_PassesACameraWithoutFocusStepperThroughAsNull()
    {
        var camera = new FakeCamera();
        var interceptor = new GenICamInterceptorController(Camera);
        typeof(GenICamInterceptorController).GetField("_sourceController", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(interceptor, camera.Controller);

        Assert.Equal(((double?)null, (double?)null, (double?)null),
            (interceptor.GetFocusStepper(), interceptor.GetFocusStepperLowerLimitMin(), interceptor.GetFocusStepperUpperLimitMax()));
    }

    [Fact]
    public async Task LensControl_LensCurrentRangeEndsAtThePositiveCurrentLimit()
    {
        var (executor, camera) = Widget<ILensControlWidgetViewExecutor>();
        camera.Values["MaxNegativeCurrentMin"] = -250f;
        camera.Values["MaxNegativeCurrentMax"] = 0f;
        camera.Values["MaxPositiveCurrentMin"] = 0f;
        camera.Values["MaxPositiveCurrentMax"] = 250f;

        Assert.Equal((-250d, 250d), (await executor.GetLensCurrentMin(), await executor.GetLensCurrentMax()));
    }

    /// <summary>Lets every binning and subsampling write take a while, as a real camera does.</summary>
    private class SlowGeometryCamera(FakeCamera camera) : IInterceptor
    {
        public void Intercept(IInvocation invocation)
        {
            if (invocation.Method.Name is "SetBinning" or "SetBinningMode" or "SetSubSampling")
                Thread.Sleep(200);
            camera.Intercept(invocation);
        }
    }

    [Fact]
    public async Task CameraProperties_WritesTheRegionAfterBinningAndSubsampling()
    {
        var (executor, camera) = Widget<ICameraPropertiesWidgetViewExecutor>(
            fake => new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IGenICamDeviceController>(new SlowGeometryCamera(fake)));
        camera.Values["BinningAllowed"] = true;
        camera.Values["SubSamplingAllowed"] = true;
        Assert.True(await executor.IsBinningAllowed());
        Assert.True(await executor.IsSubSamplingAllowed());

        await executor.SetToDevice();

        Assert.StartsWith("SetPixelSizeAndOffset(", camera.Calls[^1]);
        Assert.Equal(4, camera.Calls.FindAll(call => call.StartsWith("SetBinning")).Count);
        Assert.Equal(2, camera.Calls.FindAll(call => call.StartsWith("SetSubSampling")).Count);
    }

    private static CameraPropertiesWidgetModel Region(int width, int offsetX, int height, int offsetY) =>
        new([], false, null, null, null, null, null, null, null)
        {
            MaxWidthOfAoI = 1920, Width = width, OffsetX = offsetX,
            MaxHeightOfAoI = 1080, Height = height, OffsetY = offsetY
        };

    [Fact]
    public void CameraProperties_ModelUpdate_WhereTheRegionGrowsWhileItsOffsetsShrink_ShowsTheNewRegion()
    {
        var viewModel = new CameraPropertiesWidgetViewModel { ViewExecutorModule = Widget<ICameraPropertiesWidgetViewExecutor>().Item1 };
        viewModel.OnViewExecutorChange(Region(1280, 640, 720, 360));

        viewModel.OnViewExecutorChange(Region(1600, 320, 960, 120));

        Assert.Equal(("1600", "320", "960", "120"), (viewModel.Width, viewModel.OffsetX, viewModel.Height, viewModel.OffsetY));
    }

    [Fact]
    public void TogglingRealTimeInput_NotifiesTheSetToDeviceButton()
    {
        var lens = new LensControlWidgetViewModel { ViewExecutorModule = Widget<ILensControlWidgetViewExecutor>().Item1 };
        var camera = new CameraPropertiesWidgetViewModel { ViewExecutorModule = Widget<ICameraPropertiesWidgetViewExecutor>().Item1 };
        var changed = new List<string>();
        lens.PropertyChanged += (_, e) => changed.Add("Lens." + e.PropertyName);
        camera.PropertyChanged += (_, e) => changed.Add("Camera." + e.PropertyName);

        lens.IsRealTimeInputEnabled = true;
        camera.IsRealTimeInputEnabled = true;

        Assert.Contains("Lens." + nameof(LensControlWidgetViewModel.IsSetToDeviceEnabled), changed);
        Assert.Contains("Camera." + nameof(CameraPropertiesWidgetViewModel.IsSetToDeviceEnabled), changed);
    }
}
