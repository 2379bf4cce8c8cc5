using System.Collections.Immutable;
using System.Reflection;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using LorsaLix.Dtos;
using MrE2Module.Dto;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Mvvm.ViewExecutors;
using MrE2Module.Redux.Actions;
using MrE2Module.Redux.Reducers;
using MrE2Module.Resources.Localization;
using MrE2Module.Services;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using MrE2ModuleSdk.Utils;
using OxyPlot.Series;
using Xunit;

namespace MrE2Module.Tests;

/// <summary>
/// Executors of the MR-E-2 widgets over the simulated development board.
/// </summary>
public class MrE2ExecutorTests : IDisposable
{
    private static readonly EntityId Board = new(1, "DVLP1234");
    private readonly MrE2ForMr15Dash30DeviceController _controller;

    public MrE2ExecutorTests()
    {
        MrE2ModuleSdkConstants.IsDevelopment = true;
        _controller = new MrE2ForMr15Dash30DeviceController(new ElectronicProperties(new ElectronicType("MR-E-2"), "DVLP1234"));
    }

    public void Dispose() => MrE2ModuleSdkConstants.IsDevelopment = false;

    [Fact]
    public void EepromViewerToggleRedrawsTheGraphAlongTheOtherAxis()
    {
        var executor = new EepromViewerViewExecutor();
        executor.PostConstructor();
        var before = ((HeatMapSeries)executor.Model.ModelGraph.Series[0]).Data;
        IList<global::Redux.IAction> dispatched = new List<global::Redux.IAction>();
        executor.DispatchModel += dispatched.Add;

        executor.ToggleXAxis();

        var model = (EepromViewerModel)new EepromViewerToggleAxisReducer()
            .Execute(executor.Model, (ToggleEepromViewerXAxisAction)Assert.Single(dispatched));
        Assert.True(model.IsXAxis);
        Assert.NotEqual(before[1, 0], ((HeatMapSeries)model.ModelGraph.Series[0]).Data[1, 0]);
    }

    [Fact]
    public async Task SnapshotImportWhoseDeviceWriteFailsReportsTheFailure()
    {
        var controller = Wrap(method =>
        {
            if (method.Name == nameof(IMrE2ForMr15Dash30DeviceController.WriteLinearOutputStageCurrentLimit))
            {
                throw new IOException("No valid answer to command 0x02.");
            }
        });
        var config = new SnapshotManagerViewExecutor();
        config.PostConstructor();
        var executor = new SnapshotManagerViewExecutor { ProductControllersHolder = Holder(controller), ImportExport = new ChosenConfig(config.Model.MrE2ConfigFile) };
        executor.PostConstructor();
        executor.WidgetId = new WidgetId(new EntityId(8, "Snapshots"), Board, null, null);
        var notification = new TaskCompletionSource<string>();
        executor.ShowNotificationEvent += (text, _, _) => notification.TrySetResult(text);

        executor.ExecuteMenuItem((int)EActionMenuMrE2SnapshotManager.Action_Import);

        Assert.Equal(Localization.ImportFailed, await notification.Task.WaitAsync(TimeSpan.FromSeconds(10)));
    }

    [Fact]
    public void StoppedDemoLeavesTheBoardAsItWasBeforeTheDemo()
    {
        _controller.WriteInputConditioningOffsetAndScaleOffset(EAxis.X, 0.5f);
        _controller.ChangeActiveControlModeStageSystem(EMrE2ControlModeSystems.AngleClosedLoop, EAxis.X);
        var testThread = Environment.CurrentManagedThreadId;
        var demoRunning = new ManualResetEventSlim();
        var controller = Wrap(method =>
        {
            // The demo loop is slow to send its first offset, as a board over a real link is.
            if (method.Name == nameof(IMrE2ForMr15Dash30DeviceController.WriteInputConditioningOffsetAndScaleOffset)
                && Environment.CurrentManagedThreadId != testThread && !demoRunning.IsSet)
            {
                demoRunning.Set();
                Thread.Sleep(300);
            }
        });
        var executor = new VectorPatternDemoViewExecutor { ProductControllersHolder = Holder(controller) };
        executor.PostConstructor();
        executor.WidgetId = new WidgetId(new EntityId(9, "Demo"), Board, null, null);

        executor.StartDemo();
        Assert.True(demoRunning.Wait(TimeSpan.FromSeconds(10)));
        executor.StopDemo();
        Thread.Sleep(500);

        Assert.Equal(0.5f, _controller.ReadInputConditioningOffsetAndScaleOffset(EAxis.X));
        Assert.Equal(EMrE2ControlModeSystems.AngleClosedLoop, _controller.ReadActiveControlModeStageSystem(EAxis.X));
    }

    private static IMrE2ForMr15Dash30DeviceControllerHolder Holder(IMrE2ForMr15Dash30DeviceController controller)
    {
        var holder = new MrE2ForMr15Dash30DeviceControllerHolder();
        holder.Register(Board, controller);
        return holder;
    }

    private IMrE2ForMr15Dash30DeviceController Wrap(Action<MethodInfo> beforeCall)
    {
        var proxy = DispatchProxy.Create<IMrE2ForMr15Dash30DeviceController, BoardLink>();
        ((BoardLink)(object)proxy).Target = (_controller, beforeCall);
        return proxy;
    }

    /// <summary>
    /// The board's controller, with a hook run before each call reaches it.
    /// </summary>
    public class BoardLink : DispatchProxy
    {
        public (IMrE2ForMr15Dash30DeviceController Controller, Action<MethodInfo> BeforeCall) Target { get; set; }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            Target.BeforeCall(targetMethod);
            try
            {
                return targetMethod.Invoke(Target.Controller, args);
            }
            catch (TargetInvocationException exception)
            {
                throw exception.InnerException!;
            }
        }
    }

    /// <summary>
    /// The configuration file the user picks for import.
    /// </summary>
    private sealed class ChosenConfig(MrE2ConfigFile file) : IImportExportManager
    {
        public MrE2ConfigFile ImportConfigFile() => file;
        public bool ExportConfigFile(MrE2ConfigFile mrE2ConfigFile) => true;
        public bool ExportEepromKeyValuesFile(ImmutableList<KeyValuePair<string, string>> eepromPairs) => true;
        public bool ExportEepromDataFile(ImmutableList<EepromDataRow> eepromData, string exportName = "ExportFile") => true;
        public bool ExportVectorDataFile(ImmutableList<CoordinateDto> vectorPointValues) => true;
        public ImmutableList<KeyValuePair<string, string>> ImportEepromKeyValuesFile() => null;
        public ImmutableList<EepromDataRow> ImportEepromDataFile() => null;
        public ImmutableList<CoordinateDto> ImportVectorDataFile() => null;
    }
}
