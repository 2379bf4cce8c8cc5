using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using CylaTo.Module;
using GeneralAutofocusSetup.Services;
using GeneralModuleCore.Services;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Holders;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Services;
using GenICamGardasoftSetup.Holders;
using GenICamGardasoftSetup.Module;
using GenICamGardasoftSetup.Mvvm.Models;
using GenICamGardasoftSetup.Mvvm.ViewExecutors;
using GenICamGardasoftSetup.Mvvm.ViewModels;
using ICC4cPwmSdk.Device;
using ICC4cPwmSdk.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Newtonsoft.Json;
using PelmeTia.Tests;
using Unity;
using Unity.Resolution;
using Xunit;
using Localization = GenICamGardasoftSetup.Resources.Localization;

namespace AutofocusSetups.Tests;

/// <summary>
/// The setup module as the host loads it, with the autofocus widget's executor over a simulated
/// ICC-4c lens and GenICam camera. Application data goes to a temporary folder.
/// </summary>
public class GenICamGardasoftSetupTests
{
    private static readonly EntityId SetupId = new(3, "GenICamGardasoftSetup1");
    private static readonly EntityId CameraId = new(1, "camera");
    private readonly List<(string Text, ENotificationType Type)> _notifications = new();
    private readonly PollingPauseManager _polling = new();

    public GenICamGardasoftSetupTests()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
    }

    private static string AppDataFile(string name) => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
        + "\\ExampleVendor\\ExampleVendor Suite\\Autofocus\\" + name;

    private UnityContainer LoadSetup(params ISpecificDeviceController[] devices)
    {
        var container = new UnityContainer();
        container.RegisterInstance<IContextResolver>(new ContextResolver(container));
        container.RegisterInstance<IPollingPauseManager>(_polling);
        new GenICamGardasoftSetupRegistrar().Register(container, false);
        container.Resolve<ISetupControllerResolver>().Resolve(SetupId,
            new ElectronicProperties(new ElectronicType("GenICamGardasoftSetup"), "1"), new List<EntityId> { CameraId }, devices);
        return container;
    }

    private IAutoFocusWidgetViewExecutor OpenWidget(UnityContainer container)
    {
        var executor = container.Resolve<IAutoFocusWidgetViewExecutor>();
        executor.WidgetId = new WidgetId(new EntityId(1, "widget"), SetupId, null, null);
        executor.ShowNotificationEvent += (text, type, _) => _notifications.Add((text, type));
        // PostConstructor loads the calibration, then builds the model, whose live view image is a
        // WPF type that does not load here; the same model is built without touching it.
        Assert.Throws<FileNotFoundException>(executor.PostConstructor);
        var model = (AutoFocusWidgetModel)RuntimeHelpers.GetUninitializedObject(typeof(AutoFocusWidgetModel));
        model.ActionList = ImmutableList<ActionButtonContextMenuItem>.Empty;
        (model.ButtonEnabled, model.PlotPoints, model.RealPlotValues, model.FineSweepPlotValues) = (true, new(), new(), new());
        executor.PropagateModelChange(model);
        return executor;
    }

    /// <summary>
    /// Starts the autofocus on the focus area and waits until it has restarted device polling.
    /// </summary>
    private void RunAutofocus(IAutoFocusWidgetViewExecutor executor, int pixelWidth, float minFocalPower, float maxFocalPower,
        float fineSweepDelta = 0.05f, float coarseSweepDelta = 0.25f)
    {
        using var done = new ManualResetEventSlim();
        _polling.RestartPollingEvent += _ => done.Set();
        executor.StartAutofocus(0, 0, pixelWidth, 96, 0, minFocalPower, maxFocalPower, fineSweepDelta, coarseSweepDelta, null,
            EAutofocusSavingOptions.None, 1, 1, 0, 0, 1000);
        Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
    }

    [Fact]
    public void ResolvingASetup_WrapsTheCameraAndTheLensDriverAndKeepsTheRequiredDevices()
    {
        var bench = new Bench();
        var container = LoadSetup(bench.Camera, bench.Lens);

        var controller = container.Resolve<IGenICamGardasoftSetupControllerHolder>().GetController(SetupId);
        Assert.IsAssignableFrom<IGenICamGardasoftInterceptorController>(controller);
        Assert.Same(bench.Camera, controller.CameraController.GetGenICamDeviceController());
        Assert.Same(bench.Lens, controller.LensDriver.GetController());
        Assert.Equal(new[] { CameraId }, container.Resolve<IRequiredElectronicsHolder>().GetRequiredElectronics());
        Assert.IsType<AutofocusServiceManager>(container.Resolve<IAutofocusServiceManager>());
    }

    [Fact]
    public void Autofocus_RejectsAnAreaOutsideTheCameraThenSweepsTheLensToTheSharpestFocus()
    {
        var bench = new Bench();
        bench.LensFake.Answers["GetMinLimitForScrollingFlag"] = _ => -2f;
        bench.LensFake.Answers["GetMaxLimitForScrollingFlag"] = _ => 3f;
        var executor = OpenWidget(LoadSetup(bench.Camera, bench.Lens));
        var paused = new List<EntityId>();
        _polling.PausePollingEvent += paused.Add;
        executor.SetPixelSizeLimits();

        var (min, max) = executor.SetRangeValues();
        executor.StartAutofocus(0, 0, 200, 96, 0, min, max, 0.05f, 0.4f, null, EAutofocusSavingOptions.None, 1, 1, 0, 0, 1000);
        RunAutofocus(executor, 96, min, max);

        Assert.Equal((-2f, 3f), (min, max));
        Assert.Equal(ENotificationType.Fail, _notifications.Single().Type);
        Assert.InRange(executor.Model.BestFocus, SyntheticFocus.Peak - 0.05, SyntheticFocus.Peak + 0.05);
        Assert.Equal(executor.Model.BestFocus, bench.FocalPower, 3);
        Assert.True(executor.Model.ButtonEnabled);
        Assert.NotEmpty(executor.Model.PlotPoints);
        Assert.Equal(21, executor.Model.RealPlotValues.Count);
        Assert.Equal(new[] { CameraId }, paused);
        Assert.Equal(2, bench.CameraFake.CallsTo("ContinuousShot").Count);
    }

    [Fact]
    public void FastAutofocus_ConfiguresTheTriggeredStairAndFindsTheFocusInTwoTriggeredSweeps()
    {
        var bench = new Bench();
        var executor = OpenWidget(LoadSetup(bench.Camera, bench.Lens));
        executor.SetPixelSizeLimits();

        executor.SetFastAutoFocus(true);
        executor.PresetFastAutoFocus(1000, -2, 2, 0, 0.25f, 1, 0);
        RunAutofocus(executor, 96, -2, 2);

        Assert.Equal(new object[] { EChannel.Channel1, ELensUnitType.FocalPower },
            Assert.Single(bench.LensFake.CallsTo("SetInputSignalSignalGeneratorUnit")));
        Assert.Equal(new object[] { EChannel.Channel1, 0.05f }, Assert.Single(bench.LensFake.CallsTo("SetInputSignalSignalGeneratorTriggerDutyCycle")));
        Assert.Equal(16, bench.LensFake.CallsTo("SetInputSignalSignalGeneratorStairNumber")[0][1]);
        Assert.InRange(executor.Model.BestFocus, SyntheticFocus.Peak - 0.05, SyntheticFocus.Peak + 0.05);
        Assert.Equal(executor.Model.BestFocus, bench.FocalPower, 3);
        Assert.Equal(16, executor.Model.RealPlotValues.Count);
        Assert.Equal(0, bench.CameraFake.CallsTo("SetCameraParameter").Last(call => (string)call[0] == "TriggerMode")[1]);
    }

    [Fact]
    public void CurrentModeAutofocus_DrivesTheLensInMilliamperesAndFindsTheSharpestCurrent()
    {
        var bench = new Bench();
        // The lens is sharpest at 50 mA.
        bench.LensFake.Answers["SetInputSignalStaticInputCurrent"] = a => bench.FocalPower = (float)a[1] / 100;
        var executor = OpenWidget(LoadSetup(bench.Camera, bench.Lens));
        executor.SetPixelSizeLimits();
        executor.SetIsCurrent(true);

        RunAutofocus(executor, 96, -100, 100, 5, 20);

        Assert.InRange(executor.Model.BestFocus, 45, 55);
        Assert.Equal(executor.Model.BestFocus, bench.FocalPower * 100, 3);
    }

    [Fact]
    public void Calibration_LoadsFromAFileFallsBackOnABadOneResetsAndRemembersTheSavingFolder()
    {
        var bench = new Bench();
        var container = LoadSetup(bench.Camera, bench.Lens);
        var files = DeviceFake.Of<IFileHandlerManager>(out var filesFake);
        container.RegisterInstance(files);
        var executor = OpenWidget(container);
        var folder = Directory.CreateTempSubdirectory().FullName;
        var good = Path.Combine(folder, "good.json");
        File.WriteAllText(good, JsonConvert.SerializeObject(new CameraCalibration(new double[] { 1000, 0, 48, 0, 1000, 48, 0, 0, 1 }, new double[5])));
        File.WriteAllText(Path.Combine(folder, "bad.json"), "{ not json");
        var defaults = File.ReadAllText(AppDataFile("autofocus_config.json"));

        filesFake.Answers["GetFilePathWithOpenFileDialog"] = _ => good;
        executor.ExecuteMenuItem(1001);
        var loaded = JsonConvert.DeserializeObject<CameraCalibration>(File.ReadAllText(AppDataFile("autofocus_config.json")));
        filesFake.Answers["GetFilePathWithOpenFileDialog"] = _ => Path.Combine(folder, "bad.json");
        executor.ExecuteMenuItem(1001);
        File.WriteAllText(Path.Combine(folder, "null.json"), "null");
        filesFake.Answers["GetFilePathWithOpenFileDialog"] = _ => Path.Combine(folder, "null.json");
        executor.ExecuteMenuItem(1001);
        executor.ExecuteMenuItem(1002);
        filesFake.Answers["GetFolderPath"] = _ => folder;

        Assert.Equal(1000, loaded.Mtx[0]);
        Assert.Equal(new[] { (Localization.ConfigLoaded, ENotificationType.Info), (Localization.ConfigFailed, ENotificationType.Error),
            (Localization.ConfigFailed, ENotificationType.Error) }, _notifications);
        Assert.Equal(defaults, File.ReadAllText(AppDataFile("autofocus_config.json")));
        Assert.Equal(folder, executor.SelectSavingFolder());
        Assert.Equal(folder, executor.LoadPathFromFile());
    }

    [Fact]
    public void CurrentRange_IsFixedForAnEccWithAUpocWhichAlsoHidesFocalPower()
    {
        var bench = new Bench();
        bench.LensFake.Answers["GetMinimumAndMaximumCurrent"] = _ => (0f, 100f);
        bench.LensFake.Answers["IsEcc"] = _ => true;
        bench.LensFake.Answers["GetProductType"] = _ => EConnectedDeviceType.UPOC;
        bench.LensFake.Answers["GetConnectedDeviceTypes"] = _ => new List<EConnectedDeviceType> { EConnectedDeviceType.UPOC };
        var executor = OpenWidget(LoadSetup(bench.Camera, bench.Lens));

        Assert.Equal((-120f, 120f), executor.GetCurrentRangeValues());
        Assert.Equal(new[] { Localization.Current }, executor.CheckConnectedDeviceType());
        bench.LensFake.Answers["IsEcc"] = _ => false;
        Assert.Equal((0f, 100f), executor.GetCurrentRangeValues());
        Assert.Equal(new[] { Localization.Current }, executor.CheckConnectedDeviceType());
        bench.LensFake.Answers["GetConnectedDeviceTypes"] = _ => new List<EConnectedDeviceType> { EConnectedDeviceType.EL1030 };
        Assert.Equal(new[] { Localization.Current, Localization.FocalPower }, executor.CheckConnectedDeviceType());
        Assert.True(executor.IsIcc4cController());
        Assert.Contains(executor.Model.ActionList, item => item.Id == 1);
    }

    [Fact]
    public void MeasuringToolAndRotation_ConvertBetweenLengthAndMagnificationAndTurnInQuarters()
    {
        var executor = OpenWidget(LoadSetup(new Bench().Camera));

        executor.RotateImageLeft();
        var left = executor.Model.RotationAngle;
        executor.RotateImageRight();
        executor.RotateImageRight();

        Assert.Equal(250, executor.CalculateLengthOfObject(300, 400, 2));
        Assert.Equal(2, executor.CalculateMag(300, 400, 250));
        Assert.Equal((270d, 90d), (left, executor.Model.RotationAngle));
    }

    private class ContextResolver(IUnityContainer container) : IContextResolver
    {
        public T Resolve<T>(params ResolverOverride[] parameters) => container.Resolve<T>(parameters);
        public T Resolve<T>() => container.Resolve<T>();
        public IList<T> ResolveAll<T>() => container.ResolveAll<T>().ToList();
        public T Resolve<T>(string id) => container.Resolve<T>(id);
    }
}
