using System;
using BelnoVia.Dto;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using BelnoVia.Utils;
using EvmeVo.Dtos;
using EvmeVo.Services;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Redux;
using LorsaLix.Dtos;
using Redux;
using Unity;
using Xunit;

namespace Platform.Tests;

public class StoreTests
{
    [Fact]
    public void AddsADashboardPlacesASystemWidgetOnItAndRenamesIt()
    {
        using var workingDirectory = PlatformFixture.LayOutModulesFolder();
        var store = PlatformFixture.LoadPlatformWithStore();
        var dashboardId = NamingUtils.GetNewDashboardId();
        var widgetId = new WidgetId(new EntityId(2, NamingUtils.GetWidgetName("Actuator", "XPR1")), new EntityId(9, "XPR1"), null, null);

        store.Dispatch(new AddDashboardAction(NamingUtils.GetNewDashboardName(), dashboardId));
        store.Dispatch(new AddSystemToDashboardAction(widgetId, new SystemState(new EntityId(2, "Actuator"), true),
            new WidgetContentState(new AbstractWidgetModel(), null), -1, false));
        store.Dispatch(new RenameItemAction<DashboardModel>(null, "Bench"));

        var workspace = store.GetState().WorkspaceState;
        var dashboard = workspace.Dashboards[workspace.SelectedDashboardIndex];
        Assert.Equal((2, "Bench", dashboardId), (workspace.Dashboards.Count, dashboard.Name, dashboard.Id));
        var widget = Assert.Single(dashboard.WidgetList);
        Assert.Equal((dashboardId, widgetId, "Actuator", 10, 10), (widget.WidgetWrapperId.DashboardId, widget.WidgetWrapperId.WidgetId, widget.OriginalLabel, widget.Left, widget.Top));
        Assert.Equal(widgetId, Assert.Single(workspace.AllWidgetList).Id);
        Assert.Empty(workspace.Dashboards[0].WidgetList);
    }

    [Fact]
    public void RenamingAnElectronicRenamesItAndTheWidgetsOnIt()
    {
        using var workingDirectory = PlatformFixture.LayOutModulesFolder();
        var store = PlatformFixture.LoadPlatformWithStore();
        var electronic = new ElectronicItemState("ABCD4567", new ElectronicProperties(new ElectronicType("XPR-Driver", null), "ABCD4567"), null, false);
        var widgetId = new WidgetId(new EntityId(2, NamingUtils.GetWidgetName("Actuator", "ABCD4567")), electronic.Id, null, null);
        store.Dispatch(new AddElectronicAction(electronic));
        store.Dispatch(new AddSystemToDashboardAction(widgetId, new SystemState(new EntityId(2, "Actuator"), true),
            new WidgetContentState(new AbstractWidgetModel(), null), -1, false));
        // A state copy with another error type is the same electronic.
        var withError = electronic.Copy();
        withError.ErrorType = EDeviceErrorType.Warning;

        store.Dispatch(new RenameItemAction<ElectronicItemState>(withError, "Bench driver"));

        var state = store.GetState();
        var renamed = Assert.Single(state.ToolboxState.Electronics.List);
        Assert.Equal((electronic.Id.Id, "Bench driver"), (renamed.Id.Id, renamed.Id.Name));
        Assert.Same(renamed, state.ToolboxState.Electronics.Selected);
        var widget = Assert.Single(state.WorkspaceState.Dashboards[0].WidgetList);
        Assert.Equal(NamingUtils.GetWidgetName("Actuator", "Bench driver"), widget.WidgetWrapperId.WidgetId.Id.Name);
    }

    private sealed class CountAction : IWidgetAction
    {
        public WidgetId WidgetId { get; set; }
    }

    private sealed class CountModel : AbstractWidgetModel
    {
        public int Count;
    }

    private sealed class CountReducer : IWidgetReducer
    {
        public Type ActionType => typeof(CountAction);

        public long Id => 2;

        public AbstractWidgetModel Execute(AbstractWidgetModel state, IAction action) => new CountModel { Count = ((CountModel)state).Count + 1 };
    }

    [Fact]
    public void AWidgetActionGoesToTheModulesReducerAndUpdatesEveryCopyOfTheWidget()
    {
        using var workingDirectory = PlatformFixture.LayOutModulesFolder();
        var store = PlatformFixture.LoadPlatformWithStore(moduleContainer => moduleContainer.RegisterType<IWidgetReducer, CountReducer>(nameof(CountReducer)));
        var widgetId = new WidgetId(new EntityId(2, "Actuator"), new EntityId(9, "XPR1"), null, null);
        var system = new SystemState(new EntityId(2, "Actuator"), true);
        var content = new WidgetContentState(new CountModel(), null);
        store.Dispatch(new AddSystemToDashboardAction(widgetId, system, content, -1, false));
        store.Dispatch(new AddDashboardAction("Second", NamingUtils.GetNewDashboardId()));
        store.Dispatch(new AddSystemToDashboardAction(widgetId, system, content, -1, false));

        store.Dispatch(new CountAction { WidgetId = widgetId });

        var workspace = store.GetState().WorkspaceState;
        Assert.All(workspace.Dashboards, dashboard => Assert.Equal(1, ((CountModel)Assert.Single(dashboard.WidgetList).Content.Model).Count));
        Assert.Equal(1, ((CountModel)Assert.Single(workspace.AllWidgetList).Content.Model).Count);
        // An action that is neither a platform action nor a widget action has no reducer.
        Assert.Throws<ArgumentException>(() => store.Dispatch(new UnknownAction()));
    }

    [Fact]
    public void TheSplashDimsTheMainWindowWhileItIsOpenAndRestoresItWhenItCloses()
    {
        using var workingDirectory = PlatformFixture.LayOutModulesFolder();
        var store = PlatformFixture.LoadPlatformWithStore();
        var splash = new SplashScreenViewModel { ModelProperty = new SplashScreenViewExecutor { Store1 = store } };

        // SplashScreenWindow runs the toggle when it is loaded and again when it is closed.
        splash.ToggleCommand.Execute(null);
        Assert.Equal(0.5, store.GetState().AppWindow.WindowOpacity);
        splash.ToggleCommand.Execute(null);
        Assert.Equal(1.0, store.GetState().AppWindow.WindowOpacity);
    }

    private sealed class UnknownAction : IAction
    {
    }
}
