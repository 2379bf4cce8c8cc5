using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Reflection;
using System.Threading;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Reducers.Electronics;
using BelnoVia.Redux.Reducers.Products;
using BelnoVia.Redux.Reducers.Systems;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using BelnoVia.Services;
using BelnoVia.Utils;
using EvmeVo.Dtos;
using EvmeVo.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Xunit;

namespace Platform.Tests;

public class BelnoViaReducersAndDialogTests
{
    private static ElectronicItemState Electronic(string name) =>
        new(name, new ElectronicProperties(new ElectronicType("XPR-Driver", null), name), null, false);

    /// <summary>
    /// The store's state as the start builds it, with the given electronics and products listed.
    /// </summary>
    private static ReduxState State(ImmutableList<ElectronicItemState> electronics, ElectronicItemState selected,
        ImmutableList<ProductItemState> products) =>
        new(new AppWindow(1.0, null),
            new ToolboxState(new ToolboxPropertiesState(240, true), new ElectronicsState(electronics, true, selected),
                new ProductsState(products, true, null), new DeviceSystemsState([], true)),
            new WorkspaceState(ImmutableList.Create(new DashboardState("Dashboard", ImmutableList<WidgetWrapperState>.Empty, NamingUtils.GetNewDashboardId())),
                ImmutableList<WidgetHolderItem>.Empty, 0),
            new DialogState([], true, [], true, []));

    [Fact]
    public void DisconnectingTheSelectedFirstOfTwoElectronicsSelectsTheOtherOne()
    {
        var first = Electronic("XPR1");
        var second = Electronic("XPR2");

        var state = new DisconnectElectronicReducer().Execute(State(ImmutableList.Create(first, second), first, ImmutableList<ProductItemState>.Empty),
            new DisconnectElectronicAction(first));

        Assert.Equal(second, Assert.Single(state.ToolboxState.Electronics.List));
        Assert.Equal(second, state.ToolboxState.Electronics.Selected);
    }

    [Fact]
    public void ASafeRemoveFlagForAProductNoLongerListedLeavesTheStateAsItIs()
    {
        var electronic = Electronic("XPR1");
        var listed = new ProductItemState("XPR-20", electronic.Id, new ProductProperties(new ProductType("XPR-20 (XPR-Driver)"), "1"));
        var gone = new ProductItemState("XPR-20", electronic.Id, new ProductProperties(new ProductType("XPR-20 (XPR-Driver)"), "2"));
        var before = State(ImmutableList.Create(electronic), electronic, ImmutableList.Create(listed));

        var after = new ChangeSafelyRemoveAvailable().Execute(before, new SafelyRemoveAvailableChanged(true, gone));

        Assert.Same(before, after);
    }

    /// <summary>
    /// Opening a section of the collapsed toolbox reopens the toolbox; the state it came from stays
    /// collapsed.
    /// </summary>
    [Theory]
    [InlineData(nameof(ToggleProductCollapseAction))]
    [InlineData(nameof(SystemsToggleCollapseAction))]
    [InlineData(nameof(ToggleElectronicsCollapseAction))]
    public void TogglingASectionOfTheCollapsedToolboxLeavesThePreviousStateAsItWas(string action)
    {
        var before = State(ImmutableList<ElectronicItemState>.Empty, null, ImmutableList<ProductItemState>.Empty);
        before.ToolboxState = new ToolboxState(new ToolboxPropertiesState(40, false), new ElectronicsState([], false, null),
            new ProductsState([], false, null), new DeviceSystemsState([], false));

        var after = action switch
        {
            nameof(ToggleProductCollapseAction) => new ToggleCollapseProductsReducer().Execute(before, new ToggleProductCollapseAction()),
            nameof(SystemsToggleCollapseAction) => new ToggleCollapseSystemsReducer().Execute(before, new SystemsToggleCollapseAction()),
            _ => new ToggleCollapseElectronicsReducer().Execute(before, new ToggleElectronicsCollapseAction())
        };

        Assert.True(after.ToolboxState.ToolboxProperties.Expanded);
        Assert.True(after.ToolboxState.Products.Expanded || after.ToolboxState.Systems.Expanded);
        Assert.False(before.ToolboxState.ToolboxProperties.Expanded);
        Assert.False(before.ToolboxState.Electronics.Expanded || before.ToolboxState.Products.Expanded || before.ToolboxState.Systems.Expanded);
    }

    [Fact]
    public void RefreshingTheSystemsLeavesThePreviousStatesSystemsListAsItWas()
    {
        var before = State(ImmutableList<ElectronicItemState>.Empty, null, ImmutableList<ProductItemState>.Empty);
        var system = Fake<GeneralModuleUi.Device.IUiDeviceSystem>.Of(name => name == "get_Id" ? 7L : "Temperature");
        var reducer = new RefreshSystemsReducer
        {
            PortfolioConfigurationHolder = Fake<EvmeVo.Holders.IPortfolioConfigurationHolder>.Of(_ => ImmutableList.Create(7L))
        };

        var after = reducer.Execute(before, new RefreshSystemsAction([system]));

        Assert.Single(after.ToolboxState.Systems.List);
        Assert.Empty(before.ToolboxState.Systems.List);
    }

    /// <summary>
    /// A stand-in whose every member answers through the given function, by member name.
    /// </summary>
    public class Fake<T> : DispatchProxy
    {
        private Func<string, object> _answer;

        public static T Of(Func<string, object> answer)
        {
            var fake = Create<T, Fake<T>>();
            ((Fake<T>)(object)fake)._answer = answer;
            return fake;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args) => _answer(targetMethod.Name);
    }

    [Fact]
    public void ARecoveryWhoseProgrammerCallThrowsWarnsTheUserAndEnablesTheRecoverButtonAgain()
    {
        var utility = Fake<IUpdateUtility>.Of(name => name switch
        {
            nameof(IUpdateUtility.IsSupportedRequiredUpdateManager) => true,
            nameof(IUpdateUtility.GetDfuDevices) => new[] { new DfuDevice("USB1", "DFU in FS Mode") },
            _ => throw new IOException("The programmer could not be started.")
        });
        var executor = new RecoveryWidgetViewExecutor
        {
            UpdateUtilityResolverService = Fake<IUpdateUtilityResolverService>.Of(_ => new List<IUpdateUtility> { utility }),
            ElectronicsManager = Fake<IElectronicsManager>.Of(_ => ImmutableList<DeviceDetailDto>.Empty)
        };
        executor.PostConstructor();
        executor.ChangeElectronicType("XPR-Driver");
        var notifications = new BlockingCollection<string>();
        var enabledAgain = new ManualResetEventSlim();
        executor.ShowNotificationEvent += (text, _, _) => notifications.Add(text);
        executor.OnModelChange += model => { if (model.RecoverEnabled) enabledAgain.Set(); };

        executor.RecoverDevice(executor.Model.SelectedDfuDevice);

        Assert.True(enabledAgain.Wait(TimeSpan.FromSeconds(10)));
        Assert.Equal(Localization.FailedDeviceRecovery, Assert.Single(notifications));
    }

    private sealed class AddElectronicsDialog : AddElectronicsDialogViewModel
    {
        public void Apply(AddElectronicsDialogModel model) => OnViewExecutorChange(model);
    }

    [Fact]
    public void TheUsersPortChoiceInTheAddDialogSurvivesTheSearchFinishedUpdate()
    {
        var ports = ImmutableList.Create(
            new DeviceDetailDto(new ComPort(6), Electronic("XPR1")),
            new DeviceDetailDto(new ComPort(7), Electronic("XPR2")));
        var dialog = new AddElectronicsDialog();
        dialog.Apply(new AddElectronicsDialogModel([], false, [], ports, true));

        dialog.SelectedItem = ports[1];
        dialog.Apply(new AddElectronicsDialogModel([], true, [], ports, true));

        Assert.Same(ports[1], dialog.SelectedItem);
    }
}
