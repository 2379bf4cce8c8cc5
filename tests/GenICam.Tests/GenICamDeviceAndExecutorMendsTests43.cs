using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Castle.DynamicProxy;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GenICamDriverModule.Device;
using GenICamDriverModule.Holders;
using GenICamDriverModule.Module;
using GenICamDriverModule.Mvvm.ViewExecutors;
using GenICamModuleSdk.Device;
using LorsaLix.Dtos;
using Unity;
using Xunit;

namespace GenICam.Tests;

public class GenICamDeviceAndExecutorMendsTests43
{
    private static readonly EntityId CameraId = new(3, "GenICam camera 3");

    private static T Widget<T>(IGenICamDeviceController controller) where T : IWidgetViewExecutor
    {
        var container = ModuleHost.Load(new GenICamRegistrar(), true);
        container.Resolve<IGenICamDeviceControllerHolder>().Register(CameraId, controller);
        var executor = container.Resolve<T>();
        executor.WidgetId = new WidgetId(new EntityId(1, "widget"), CameraId, null, null);
        executor.PostConstructor();
        return executor;
    }

    [Fact]
    public void Interceptor_PassesACameraWithoutFocusStepperThroughAsNull()
    {
        var camera = new FakeCamera();
        var interceptor = new GenICamInterceptorController(new ElectronicProperties(new ElectronicType("GenICamCamera"), "SN0042"));
        typeof(GenICamInterceptorController).GetField("_sourceController", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(interceptor, camera.Controller);

        Assert.Equal(((double?)null, (double?)null, (double?)null),
            (interceptor.GetFocusStepper(), interceptor.GetFocusStepperLowerLimitMin(), interceptor.GetFocusStepperUpperLimitMax()));
    }

    [Fact]
    public async Task LensControl_LensCurrentRangeEndsAtThePositiveCurrentLimit()
    {
        var camera = new FakeCamera();
        camera.Values["MaxNegativeCurrentMin"] = -250f;
        camera.Values["MaxNegativeCurrentMax"] = 0f;
        camera.Values["MaxPositiveCurrentMin"] = 0f;
        camera.Values["MaxPositiveCurrentMax"] = 250f;
        var executor = Widget<ILensControlWidgetViewExecutor>(camera.Controller);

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
        var camera = new FakeCamera();
        camera.Values["BinningAllowed"] = true;
        camera.Values["SubSamplingAllowed"] = true;
        var controller = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IGenICamDeviceController>(new SlowGeometryCamera(camera));
        var executor = Widget<ICameraPropertiesWidgetViewExecutor>(controller);
        Assert.True(await executor.IsBinningAllowed());
        Assert.True(await executor.IsSubSamplingAllowed());

        await executor.SetToDevice();

        Assert.StartsWith("SetPixelSizeAndOffset(", camera.Calls[^1]);
        Assert.Equal(4, camera.Calls.FindAll(call => call.StartsWith("SetBinning")).Count);
        Assert.Equal(2, camera.Calls.FindAll(call => call.StartsWith("SetSubSampling")).Count);
    }
}
