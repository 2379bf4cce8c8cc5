using CylaTo.Module;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using GeneralModuleUi.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using MrE2Module.Device;
using MrE2Module.Holders;
using MrE2Module.Module;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Mvvm.ViewExecutors;
using MrE2Module.Mvvm.ViewExecutors.ControlModeStage;
using MrE2Module.Redux.Actions.ControlMode;
using MrE2Module.Redux.Reducers.ControlMode;
using MrE2Module.Redux.Reducers.ControlMode.OFPID;
using MrE2Module.Services;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using MrE2ModuleSdk.Utils;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using Xunit;

namespace MrE2Module.Tests;

/// <summary>
/// The module as the host loads it in development mode, where the SDK drives its simulated board.
/// </summary>
public class MrE2ModuleTests : IDisposable
{
    private readonly UnityContainer _container = new();

    public MrE2ModuleTests()
    {
        // As the host's ApplicationCoreLoader: the registrar fills the module's own container, then the
        // platform adds the context resolver. The per-axis view models the registrar also registers are
        // WPF types, which do not load here, so the registrar runs without them (TestRegistrar).
        new TestRegistrar().Register(_container);
        _container.RegisterType<IContextResolver, TestContextResolver>(new ContainerControlledLifetimeManager(),
            new Unity.Injection.InjectionProperty(nameof(TestContextResolver.Container), _container));
    }

    public void Dispose() => MrE2ModuleSdkConstants.IsDevelopment = false;

    [Fact]
    public void RegistrarGivesTheHostItsControllerResolverErrorsPropertiesAndReducers()
    {
        var id = new EntityId(1, "DVLP1234");

        var controller = _container.Resolve<IDeviceControllerResolver>()
            .Resolve(new ElectronicProperties(new ElectronicType("MR-E-2"), "DVLP1234"), id, EConnectionType.ComPort);

        Assert.True(MrE2ModuleSdkConstants.IsDevelopment);
        Assert.True(controller.Connect(new ComPort(3)));
        Assert.IsAssignableFrom<IMrE2ForMr15Dash30InterceptorController>(controller);
        Assert.Same(controller, _container.Resolve<IMrE2ForMr15Dash30DeviceControllerHolder>().Get(id));
        // Its 13 board errors and the framework's "not responding".
        Assert.Equal(14, _container.ResolveAll<IDeviceError>().Count());
        // The framework's keys (ids 1 to 6) and the mirror EEPROM version and sub-version.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 12, 13 }, _container.ResolveAll<IPropertyWithKey>().Select(key => key.Id).Order());
        Assert.Contains(_container.ResolveAll<IWidgetReducer>(), reducer => reducer is ControlModeModeChangedReducer && reducer.Id == 3);
    }

    [Fact]
    public void DevelopmentBoardCarriesAnMr15Dash30AndKeepsSnapshots()
    {
        var controller = _container.Resolve<IMrE2ForMr15Dash30InterceptorController>(
            new ParameterOverride("electronicsType", new ElectronicProperties(new ElectronicType("MR-E-2"), "DVLP1234")));
        controller.AssignProducts();
        controller.WriteInputConditioningOffsetAndScaleOffset(EAxis.X, 0.5f);
        controller.SaveSnapshot(1);
        controller.WriteInputConditioningOffsetAndScaleOffset(EAxis.X, 0.2f);
        controller.LoadSnapshot(1);

        Assert.Equal(("MR-15-30", "MR153001"), (controller.ProductTypesList[0].Type.Type, controller.ProductTypesList[0].SerialNumber));
        Assert.Equal(0.5f, controller.ReadInputConditioningOffsetAndScaleOffset(EAxis.X));
        Assert.Equal(1f, controller.ReadInputConditioningOffsetAndScaleScale(EAxis.Y));
    }

    [Fact]
    public void MirrorEepromEditKeepsItsCrcValidAfterTheUpdate()
    {
        MrE2ModuleSdkConstants.IsDevelopment = true;
        var controller = new MrE2ForMr15Dash30DeviceController(new ElectronicProperties(new ElectronicType("MR-E-2"), "DVLP1234"));
        var manager = new MrE2EepromStructureManager();
        Assert.True(manager.CheckEepromCrc(manager.InitializeStructure(controller.GetMirrorEepromBytes(0, 1024))));

        controller.UnlockMirrorEepromWriting();
        controller.SetMirrorEepromBytes(100, new byte[] { 42 });
        var edited = manager.InitializeStructure(controller.GetMirrorEepromBytes(0, 1024));
        Assert.False(manager.CheckEepromCrc(edited));
        manager.UpdateEepromCrc(controller, edited);
        controller.LockMirrorEepromWriting();

        Assert.True(manager.CheckEepromCrc(manager.InitializeStructure(controller.GetMirrorEepromBytes(0, 1024))));
    }

    [Fact]
    public void GainReducerLeavesOnlyTheChangedAxisEditable()
    {
        var state = new ControlModeModel(new GeneralModuleUi.Mvvm.Module.Model.ActionButtonContextMenuItem[0], 0, 0)
        {
            OfPidModelX = new ControlModeOfPidModel(1, 1, 1), OfPidModelY = new ControlModeOfPidModel(1, 1, 1),
            AnglePidModelX = new ControlModeAnglePidModel(1, 1, 1), AnglePidModelY = new ControlModeAnglePidModel(1, 1, 1)
        };

        var model = (ControlModeModel)new ControlModeOfPidPGainChangedReducer()
            .Execute(state, new ControlModeOfPidPGainChangedAction(null, EAxis.Y, 7));

        Assert.Equal(7, model.OfPidModelY.PGain);
        Assert.Equal((true, false, true, true),
            (model.OfPidModelX.ChangeForbidden, model.OfPidModelY.ChangeForbidden, model.AnglePidModelX.ChangeForbidden, model.AnglePidModelY.ChangeForbidden));
    }

    [Fact]
    public async Task ControlModeWidgetReadsTheModesOfBothAxesIntoItsState()
    {
        var id = new EntityId(1, "DVLP1234");
        var controller = (IMrE2ForMr15Dash30DeviceController)_container.Resolve<IDeviceControllerResolver>()
            .Resolve(new ElectronicProperties(new ElectronicType("MR-E-2"), "DVLP1234"), id, EConnectionType.ComPort);
        controller.ChangeActiveControlModeStageSystem(EMrE2ControlModeSystems.ResonantAmplitude, EAxis.Y);
        var executor = _container.Resolve<IControlModeViewExecutor>();
        executor.PostConstructor();
        executor.WidgetId = new WidgetId(new EntityId(7, "Control mode"), id, null, null);
        var dispatched = new List<global::Redux.IAction>();
        executor.DispatchModel += dispatched.Add;

        await executor.GetValuesFromDevice();

        var reducer = new ControlModeModeChangedReducer();
        var state = ((EnumerableWidgetAction)Assert.Single(dispatched)).Actions
            .Aggregate((ControlModeModel)executor.MvvmModel, (model, action) => (ControlModeModel)reducer.Execute(model, action));
        Assert.Equal(((int)EMrE2ControlModeSystems.Disp, (int)EMrE2ControlModeSystems.ResonantAmplitude), (state.SelectedModeX, state.SelectedModeY));
    }

    [Fact]
    public async Task SnapshotManagerExportsTheBoardConfigurationAsAJsonFileThatImportsBack()
    {
        var id = new EntityId(1, "DVLP1234");
        var controller = (IMrE2ForMr15Dash30DeviceController)_container.Resolve<IDeviceControllerResolver>()
            .Resolve(new ElectronicProperties(new ElectronicType("MR-E-2"), "DVLP1234"), id, EConnectionType.ComPort);
        controller.WriteInputConditioningOffsetAndScaleScale(EAxis.Y, 2.5f);
        controller.ChangeActiveControlModeStageSystem(EMrE2ControlModeSystems.AngleClosedLoop, EAxis.X);
        var path = Path.GetTempFileName();
        _container.RegisterInstance<IFileHandlerManager>(new ChosenFile(path));
        var executor = _container.Resolve<ISnapshotManagerViewExecutor>();
        executor.PostConstructor();
        executor.WidgetId = new WidgetId(new EntityId(8, "Snapshots"), id, null, null);

        await executor.ReadValues();
        executor.ExecuteMenuItem((int)EActionMenuMrE2SnapshotManager.Action_Export);
        var imported = _container.Resolve<IImportExportManager>().ImportConfigFile();

        Assert.Equal(2.5f, imported.InputConditioningStage.ChannelY.OffsetAndScalingSystem.Scale);
        Assert.Equal(EMrE2ControlModeSystems.AngleClosedLoop, Enum.Parse<EMrE2ControlModeSystems>(imported.ControlModeStage.ChannelX.SelectedSystem));
        File.Delete(path);
    }

    [Fact]
    public void EepromFileWrittenInHexIsReadAgainAsHex()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "0A ,FF ,10");
        _container.RegisterInstance<IFileHandlerManager>(new ChosenFile(path));

        var rows = _container.Resolve<IImportExportManager>().ImportEepromDataFile();

        Assert.Equal(new byte[] { 10, 255, 16, 0, 0, 0, 0, 0 }, Assert.Single(rows).Bytes);
        File.Delete(path);
    }

    [Fact]
    public async Task ResonantAmplitudeControlSwitchedOffInTheWidgetIsOffOnTheBoard()
    {
        var id = new EntityId(1, "DVLP1234");
        var controller = (IMrE2ForMr15Dash30DeviceController)_container.Resolve<IDeviceControllerResolver>()
            .Resolve(new ElectronicProperties(new ElectronicType("MR-E-2"), "DVLP1234"), id, EConnectionType.ComPort);
        var executor = _container.Resolve<IControlModeResonantAmplitudeViewExecutor>();
        executor.PostConstructor();
        executor.WidgetId = new WidgetId(new EntityId(9, "Resonant amplitude"), id, null, null);
        executor.RegisterWidgetSharedEvent(new SharedEvent());

        await executor.SetValues(false, 0.8f, true);

        Assert.False(controller.ReadResonantAmplitudeControlEnabled());
        Assert.Equal(0.8f, controller.ReadDesiredMechanicalAmplitude());
    }

    /// <summary>
    /// MrE2Registrar.Register less the view model registrations: its conventions, its errors, properties,
    /// systems and reducers, the controller (without the interception proxy) and the development flag.
    /// </summary>
    private sealed class TestRegistrar : MrE2Registrar
    {
        public void Register(UnityContainer container)
        {
            RegisterSingletons(container);
            new GeneralModuleUi.Module.GeneralUiRegistrar().Register(container, true);
            container.RegisterType<IMrE2ForMr15Dash30InterceptorController, MrE2ForMr15Dash30InterceptorController>(new PerResolveLifetimeManager());
            RegisterModuleErrorsAndProperties(container);
            container.RegisterType<LorsaLix.Holders.IDevelopmentHolder, LorsaLix.Holders.DevelopmentHolder>(new ContainerControlledLifetimeManager());
            SetDevelopmentMode(true, container);
        }
    }

    /// <summary>
    /// The file the user picks in the open and save dialogs.
    /// </summary>
    private sealed class ChosenFile(string path) : IFileHandlerManager
    {
        public string GetFilePathWithOpenFileDialog(string extension, string filter) => path;
        public string GetFilePathWithSaveFileDialog(string fileName, string extension, string filter) => path;
        public string GetFolderPath() => Path.GetDirectoryName(path);
    }

    /// <summary>
    /// The platform's context resolver over the module's container.
    /// </summary>
    public class TestContextResolver : IContextResolver
    {
        public UnityContainer Container { get; set; }
        public T Resolve<T>(params ResolverOverride[] parameters) => Container.Resolve<T>(parameters);
        public T Resolve<T>() => Container.Resolve<T>();
        public IList<T> ResolveAll<T>() => Container.ResolveAll<T>().ToList();
        public T Resolve<T>(string id) => Container.Resolve<T>(id);
    }
}
